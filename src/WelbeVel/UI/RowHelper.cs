/*
 * Builds scroll-view rows by cloning a RowItem template under a ScrollRect's content, stacking
 * them top-down one row height apart and sizing the content to fit. CreateRows makes a fixed count
 * at once, while CreateRowsIfNotExist grows a caller-owned list on demand and reuses rows it
 * already holds. Both place each row through CreateRow, and SetRowsActive shows or hides a whole
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.UI
{
	public static class RowHelper
	{
		public static List<T> CreateRows<T>(T rowObject, int totalRows, ScrollRect scrollRect, Color[] rowBackGroundColors = null, bool setActive = true) where T : RowItem
		{
			List<T> rowlist = new List<T>();

			// The template's own height is the spacing used for every row.
			var offset = rowObject.GetComponent<RectTransform>().rect.height;
			scrollRect.content.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, offset * totalRows);

			for (int i = 0; i < totalRows; i++)
			{
				T rowItem = CreateRow(rowObject, offset, i, scrollRect, rowBackGroundColors);
				rowItem.gameObject.SetActive(setActive);
				rowlist.Add(rowItem);
			}

			return rowlist;
		}

		public static T CreateRowsIfNotExist<T>(T rowObject, ref List<T> rowlist, int index, ScrollRect scrollRect, Color[] rowBackGroundColors = null) where T : RowItem
		{
			if (rowlist == null)
			{
				rowlist = new List<T>();
			}

			// An existing row is reactivated and returned without resizing the content.
			if (index < rowlist.Count)
			{
				rowlist[index].gameObject.SetActive(true);
				return rowlist[index];
			}

			var offset = rowObject.GetComponent<RectTransform>().rect.height;
			scrollRect.content.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, offset * (index + 1));

			// Fills every gap up to index: with 2 rows and index 4, rows 2, 3 and 4 are made and
			// the content height becomes 5 rows. These new rows are not switched active here,
			// unlike the reused row above.
			for (int i = rowlist.Count; i < (index + 1); i++)
			{
				T rowItem = CreateRow(rowObject, offset, i, scrollRect, rowBackGroundColors);
				rowlist.Add(rowItem);
			}

			return rowlist[index];
		}

		public static T CreateRow<T>(T rowObject, float offset, int index, ScrollRect scrollRect, Color[] rowBackGroundColors) where T : RowItem
		{
			T rowItem = GameObject.Instantiate(rowObject);

			rowItem.transform.SetParent(scrollRect.content);

			// Centres row i half a row below its top edge: height 40 and index 2 give y = -80 - 20
			// = -100.
			rowItem.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, (-offset * index) - (offset / 2));
			rowItem.transform.localScale = Vector3.one;

			if (rowItem.BackGround != null && rowBackGroundColors != null && rowBackGroundColors.Length > 0)
			{
				// Colours cycle by row index: with 3 colours, row 4 takes colour 1.
				rowItem.BackGround.color = rowBackGroundColors[index % rowBackGroundColors.Length];
			}

			return rowItem;
		}

		public static void SetRowsActive<T>(List<T> rowlist, bool value) where T : RowItem
		{
			if (rowlist != null)
			{
				foreach (T rowItem in rowlist)
				{
					if (rowItem != null)
					{ 
						rowItem.gameObject.SetActive(value);
					}
				}
			}
		}

	}
}
