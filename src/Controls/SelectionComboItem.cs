using System;
using System.Collections;
using Flobbster.Windows.Forms;

namespace DXFEditor.Controls
{
	/// <summary>
	/// Wrapper class for selection filter list
	/// </summary>
	public class SelectionComboItem
	{
		/// <summary>
		/// List of entities
		/// </summary>
		private ArrayList tables;

		/// <summary>
		/// Entity name
		/// </summary>
		private string entityName;

		/// <summary>
		/// Entity type
		/// </summary>
		private Type entityType;

		/// <summary>
		/// Constructor of the class
		/// </summary>
		/// <param name="name">Entity name</param>
		/// <param name="type">Entity type</param>
		public SelectionComboItem(string name, Type type)
		{
			entityName = name;
			entityType = type;
			tables = new ArrayList();
		}

		/// <summary>
		/// Adds an entity property table to the list
		/// </summary>
		/// <param name="table">Property table to add</param>
		public void AddPropertyTable(PropertyTable table)
		{
			tables.Add(table);
		}

		/// <summary>
		/// The count is shown only when more than one table is grouped, for example "Line (3)"; a
		/// single table shows just the name.
		/// </summary>
		public override string ToString()
		{
			if (tables.Count > 1)
				return string.Format("{0} ({1})", entityName, tables.Count);
			return string.Format("{0}", entityName);
		}

		/// <summary>
		/// Property tells entity type
		/// </summary>
		public Type EntityType { get { return entityType; } }

		/// <summary>
		/// Property returns list of propery tables
		/// </summary>
		public object[] Tables { get { return tables.ToArray(); } }
	}
}
