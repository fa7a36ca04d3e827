/*
 * MonoBehaviour whose Start is empty, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace WelbeVel.MoreGames
{
    public class VerticalLayoutGroupCustom : MonoBehaviour
    {
        void Start()
        {

        }
    }
}
