using UnityEngine;

/// <summary>
/// Handles the in-game status of the character's flag.
/// </summary>
public class Flag : MonoBehaviour
{
    private SkinnedMeshRenderer rend;
    private Material mat;
    
    public Texture Default;

    void Awake()
    {
        rend = GetComponent<SkinnedMeshRenderer>();
        // Accessing material creates a per-renderer copy, so setting its texture changes only this
        // character's flag.
        mat = rend.material;
    }

    /// <summary>
    /// Whenever this gameobject is activated, set the flag this way.
    /// </summary>
    void OnEnable()
    {
        SetFlag();
    }

    /// <summary>
    /// Set the flag using the string ID of the current flag.
    /// </summary>
    public void SetFlag()
    {
        string flagID = Account.Instance.CurrentFlag;

        // The "Default" ID uses the Default texture field instead of the database lookup.
        if (flagID == "Default")
        {
            mat.mainTexture = Default;
        } else
        {
            mat.mainTexture = Database.Instance.GetFlag(flagID).Texture;
        }
    }
}
