/*
 * Row template component holding the optional background image that RowHelper tints.
 */
using UnityEngine;

namespace WelbeVel.UI
{
	public class RowItem : MonoBehaviour
	{
		public UnityEngine.UI.Image BackGround;
	}
}
