using System;
using System.Collections.Generic;
using System.Text;

namespace DXFEditor
{
	/// <summary>
	/// Class to store a list of line types.
	/// </summary>
	public class LineTypeList
	{
		/// <summary>
		/// Saves the list of line types.
		/// </summary>
		private SortedList<string, LineType> lineTypeList;
		/// <summary>
		/// Public constructor for the line type list.
		/// </summary>
		public LineTypeList()
		{
			lineTypeList = new SortedList<string, LineType>();
		}
		/// <summary>
		/// Adds a new line type to the list.
		/// </summary>
		/// <param name="lineType">LineType to add</param>
		public void Add(LineType lineType)
		{
			// Keys are names, so adding a duplicate name throws. The list stays sorted by name, so
			// indices shift when types are added.
			lineTypeList.Add(lineType.Name, lineType);
		}
		/// <summary>
		/// Returns the index in the list of a named line type. -1 if it isn't in the list.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public int GetLineTypeIndex(string name)
		{
			return lineTypeList.IndexOfKey(name);
		}
		/// <summary>
		/// Returns the name of a line type indicated by its index in the list.
		/// </summary>
		/// <param name="index">Index of the line type</param>
		/// <returns></returns>
		public string GetLineTypeName(int index)
		{
			// This returns null only when the index is at or past Count. A negative index that is
			// not one of the DXFspec special values reaches Keys[index] and throws.
			if (index < lineTypeList.Count)
			{
				if (index == DXFspec.LINETYPE_BYBLOCK)
					return Settings.GetString("ByBlock");
				if (index == DXFspec.LINETYPE_BYLAYER)
					return Settings.GetString("ByLayer");
				return lineTypeList.Keys[index];
			}
			else return null;
		}
		/// <summary>
		/// Returns the LineType corresponding to a name.
		/// </summary>
		public LineType this[string name]
		{
			get
			{
				return lineTypeList[name];
			}
		}
		/// <summary>
		/// Returns the LineType in a selected index.
		/// </summary>
		public LineType this[int index]
		{
			get
			{
				// A negative index yields null instead of throwing. An index at or past Count
				// still throws.
				if (index < 0) return null;
				return lineTypeList.Values[index];
			}
		}
		/// <summary>
		/// Returns the number of line types in the list.
		/// </summary>
		public int Count
		{
			get
			{
				return lineTypeList.Count;
			}
		}
	}
}
