/*
 * Loads and saves one object of type T to a file under Application.persistentDataPath with
 * BinaryFormatter, doing the file work on a BackgroundWorker. Requests go into waitingStates,
 * whose head is the operation running now; the worker only sets threadCompleted, and the owner
 * must call Update each frame so WorkCompleted can raise OnLoaded or OnSaved on the calling thread
 * and StartNextState can begin the next queued operation. Save data queued behind running work is
 * held in waitingSaveData, and only the most recent queued object is written. ErrorException is
 * raised from the worker thread and receives only the exception message.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Collections.Generic;


namespace WelbeVel.IO
{
    /// <summary>
    ///     Binary file load/save to a persistent data directory
    /// </summary>
    /// <typeparam name="T">Type to be saved</typeparam>
    public class BinarySave<T> where T : class, ICloneable, new()
    {
        public Action<string> ErrorException;
        public Action<T> OnLoaded;
        public Action OnSaved;

        protected IOState currentState;
        protected BackgroundWorker thread;
        /// <summary>
        /// When true, a missing file or a failed load yields a new T instead of null.
        /// </summary>
        protected readonly bool IfNullCreateNew;
        protected readonly string filePath;

        /// <summary>
        /// Set by the worker thread when a load or save ends; read and cleared on the thread that
        /// calls Update.
        /// </summary>
        protected bool threadCompleted;
        protected T threadSaveData;
        /// <summary>
        /// Latest object passed to Save while other work was busy; each later Save overwrites it,
        /// so a queued save writes only the newest data.
        /// </summary>
        protected T waitingSaveData;
        protected T loadedData;

        /// <summary>
        /// FIFO of pending operations; entry 0 is the running one and stays in the list until
        /// WorkCompleted removes it.
        /// </summary>
        protected List<IOState> waitingStates = new List<IOState>();


        /// <param name="fileName">File name for load/save to/from a persistent data directory</param>
        /// <param name="ifNullCreateNew">Should it create a new T file if no file exists? If false, the loaded data will be null</param>
        public BinarySave(string fileName, bool ifNullCreateNew = false)
        {
            filePath = Application.persistentDataPath + "/" + fileName;
            IfNullCreateNew = ifNullCreateNew;
            thread = new BackgroundWorker();
        }

        ~BinarySave()
        {
            thread = null;
            threadSaveData = null;
            waitingSaveData = null;
            loadedData = null;
        }

        /// <summary>
        /// A state equal to the running one may appear at most twice (the running entry plus one
        /// pending), any other state at most once. Example: with [Saving] running, two more Save
        /// calls leave [Saving, Saving], and a Load then gives [Saving, Saving, Loading].
        /// </summary>
        protected virtual void AddWaitingState(IOState state)
        {
            if (currentState == state)
            {
                if (waitingStates.FindAll(s => s == state).Count < 2)
                {
                    waitingStates.Add(state);
                }
            }
            else if (!waitingStates.Contains(state))
            {
                waitingStates.Add(state);
            }
        }

        protected virtual void RemoveState(IOState state)
        {
            // List.Remove drops the first match, which is the head, because the current state was
            // taken from entry 0 and entries are only appended.
            waitingStates.Remove(state);
        }

        /// <summary>
        ///     Call from Update()
        /// </summary>
        public void Update()
        {
            if (threadCompleted)
            {
                WorkCompleted();
            }
        }

        /// <summary>
        ///     Called after a thread operation
        ///     Overridable, but you MUST call base
        ///     
        ///         This function is not Thread safe, do not do any 
        ///         threaded operations here
        /// </summary>
        protected virtual void WorkCompleted()
        {
            // Cleared first so the next Update does not complete the same work twice.
            threadCompleted = false;
            RemoveState(currentState);
            switch (currentState)
            {
                case IOState.Loading:
                    {
                        if (OnLoaded != null)
                        {
                            OnLoaded(loadedData);
                        }

                        // The reference is dropped after the callback, so OnLoaded handlers must
                        // keep the object themselves.
                        loadedData = null;
                        break;
                    }
                case IOState.Saving:
                    {
                        if (OnSaved != null)
                        {
                            OnSaved();
                        }

                        break;
                    }
            }

            StartNextState();
        }

        /// <summary>
        ///     Starts the work for the next top waiting state
        ///     Overridable, but you MUST call base
        /// </summary>
        protected virtual void StartNextState()
        {
            // Both handlers are detached before one is attached, so only the handler for the next
            // state is on DoWork when RunWorkerAsync runs.
            thread.DoWork -= LoadThread;
            thread.DoWork -= SavingThread;

            if (waitingStates.Count > 0)
            {
                currentState = waitingStates[0];
                switch (waitingStates[0])
                {
                    case IOState.Loading:
                        thread.DoWork += LoadThread;
                        thread.RunWorkerAsync();
                        break;
                    case IOState.Saving:
                        // The queued object moves to threadSaveData for the worker, and the slot
                        // is emptied for the next Save.
                        threadSaveData = waitingSaveData;
                        waitingSaveData = null;
                        thread.DoWork += SavingThread;
                        thread.RunWorkerAsync();
                        break;
                }
            }
            else
            {
                // Empty queue: nothing runs, and the next Load or Save starts work directly.
                currentState = IOState.None;
            }
        }

        /// <summary>
        ///     Loads the T file, starting any previous waiting states
        /// </summary>
        public virtual void Load()
        {
            // A busy worker or any queued entry means the request waits its turn; otherwise it
            // starts now and is added as the running head entry.
            if (thread.IsBusy || waitingStates.Count != 0)
            {
                AddWaitingState(IOState.Loading);
            }
            else
            {

                threadCompleted = false;
                currentState = IOState.Loading;
                waitingStates.Add(IOState.Loading);
                thread.DoWork += LoadThread;
                thread.RunWorkerAsync();
            }
        }

        /// <summary>
        ///     File loading thread
        ///     Overridable, but you MUST call base
        /// </summary>
        protected virtual void LoadThread(object sender, DoWorkEventArgs eventArgs)
        {
            loadedData = null;
            if (File.Exists(filePath))
            {
                FileStream fs = null;
                try
                {
                    fs = File.Open(filePath, FileMode.Open);
                    BinaryFormatter bf = new BinaryFormatter();
                    // A failed open or deserialize is reported through ErrorException and leaves
                    // loadedData null.
                    loadedData = (T)bf.Deserialize(fs);
                }
                catch (Exception e)
                {
                    if (ErrorException != null)
                    {
                        ErrorException(e.Message);
                    }
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Flush();
                        fs.Close();
                    }
                }
            }

            if (IfNullCreateNew && loadedData == null)
            {
                loadedData = new T();
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Set last, so Update on the main thread sees loadedData already filled.
            threadCompleted = true;
        }

        /// <summary>
        ///     Saves data to the file, starting any previous waiting states
        /// </summary>
        public virtual void Save(T data)
        {
            // A null data argument is ignored without any callback.
            if (data != null)
            {
                if (thread.IsBusy || waitingStates.Count != 0)
                {
                    AddWaitingState(IOState.Saving);
                    waitingSaveData = data;
                }
                else
                {
                    threadCompleted = false;
                    currentState = IOState.Saving;
                    waitingStates.Add(IOState.Saving);

                    threadSaveData = data;
                    thread.DoWork += SavingThread;
                    thread.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        ///     File saving thread
        ///     Overridable, but you MUST call base
        /// </summary>
        protected virtual void SavingThread(object sender, DoWorkEventArgs eventArgs)
        {
            FileStream fs = null;
            try
            {
                // File.Create replaces any existing file's contents.
                fs = File.Create(filePath);

                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fs, threadSaveData);
            }
            catch (Exception e)
            {
                if (ErrorException != null)
                {
                    ErrorException(e.Message);
                }
            }
            finally
            {
                if (fs != null)
                {
                    fs.Flush();
                    fs.Close();
                }
            }

            threadSaveData = null;
            threadCompleted = true;

        }

        /// <summary>
        ///     Deletes the file
        /// </summary>
        /// <returns>True on success</returns>
        public virtual bool Delete()
        {
            Debug.Log(filePath);
            try
            {
                // Runs at once on the calling thread, outside the load/save queue; File.Delete
                // does not throw for a missing file, so that case returns true.
                File.Delete(filePath);
                return true;
            }
            catch (Exception e)
            {
                if (ErrorException != null)
                {
                    ErrorException(e.Message);
                }
                return false;
            }
        }
    }
}
