// Stand-in for Flobbster.Windows.Forms.PropertySpec and PropertyTable, an outside library
// that is not served by any package registry. A PropertyTable is a list of PropertySpec rows
// with a value for each, shown by a PropertyGrid as the properties of one entity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DXFEditor;
using DXFEditor.Entities;

namespace Flobbster.Windows.Forms
{
	/// <summary>
	/// One row of a PropertyTable: its name, type, category and description.
	/// </summary>
	public class PropertySpec
	{
		#region Variables
		private string name;
		private Type type;
		private string category;
		private string description;
		private object defaultValue;
		private Attribute[] attributes;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a row; defaultValue is shown until the table holds a value of its own.
		/// </summary>
		public PropertySpec(string name, Type type, string category, string description, object defaultValue)
		{
			this.name = name;
			this.type = type;
			this.category = category;
			this.description = description;
			this.defaultValue = defaultValue;
		}
		#endregion

		#region Properties
		public string Name { get { return name; } }
		public Type Type { get { return type; } }
		public string Category { get { return category; } }
		public string Description { get { return description; } }
		public object DefaultValue { get { return defaultValue; } }

		/// <summary>
		/// Extra attributes of the row, such as ReadOnlyAttribute.Yes.
		/// </summary>
		public Attribute[] Attributes
		{
			get { return attributes; }
			set { attributes = value; }
		}
		#endregion
	}

	/// <summary>
	/// The property rows of one entity and their values, as a PropertyGrid shows them.
	/// </summary>
	public class PropertyTable : ICustomTypeDescriptor
	{
		#region Variables
		private Entity owner;
		private List<PropertySpec> properties = new List<PropertySpec>();
		private Hashtable values = new Hashtable();
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes an empty table for the given entity.
		/// </summary>
		public PropertyTable(Entity owner)
		{
			this.owner = owner;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The rows of the table.
		/// </summary>
		public List<PropertySpec> Properties { get { return properties; } }

		/// <summary>
		/// The value of the row with the given name; a row with no value yet gives its default.
		/// </summary>
		public object this[string key]
		{
			get
			{
				if (values.ContainsKey(key))
					return values[key];
				PropertySpec spec = properties.Find(p => p.Name == key);
				return spec == null ? null : spec.DefaultValue;
			}
			set { values[key] = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Writes the table's values into its entity and reads them back, so rows computed by the
		/// entity show its new state. The entity's path and sectors follow, as after an undo, so
		/// it is hit and drawn where it now is.
		/// </summary>
		public void UpdateEntity(LineTypeList lineTypes)
		{
			owner.SetProperties(false);
			owner.UpdateEntityPath();
			owner.Layer.Relocate(owner);
			owner.GetProperties(lineTypes, false);
		}

		public override string ToString()
		{
			return owner.EntityType;
		}
		#endregion

		#region ICustomTypeDescriptor
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			List<PropertyDescriptor> list = new List<PropertyDescriptor>();
			foreach (PropertySpec spec in properties)
				list.Add(new SpecDescriptor(spec));
			return new PropertyDescriptorCollection(list.ToArray());
		}

		public PropertyDescriptorCollection GetProperties() { return GetProperties(null); }
		public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
		public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
		public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
		public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
		public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
		public PropertyDescriptor GetDefaultProperty() { return null; }
		public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
		public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
		public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
		public object GetPropertyOwner(PropertyDescriptor pd) { return this; }
		#endregion

		#region SpecDescriptor
		/// <summary>
		/// Describes one row to the PropertyGrid and reads and writes its value in the table.
		/// </summary>
		private class SpecDescriptor : PropertyDescriptor
		{
			private PropertySpec spec;

			public SpecDescriptor(PropertySpec spec) : base(spec.Name, Merge(spec))
			{
				this.spec = spec;
			}

			private static Attribute[] Merge(PropertySpec spec)
			{
				List<Attribute> list = new List<Attribute>();
				list.Add(new CategoryAttribute(spec.Category));
				list.Add(new DescriptionAttribute(spec.Description));
				if (spec.Attributes != null)
					list.AddRange(spec.Attributes);
				return list.ToArray();
			}

			public override Type ComponentType { get { return typeof(PropertyTable); } }
			public override bool IsReadOnly { get { return Attributes.Contains(ReadOnlyAttribute.Yes); } }
			public override Type PropertyType { get { return spec.Type; } }
			public override bool CanResetValue(object component) { return false; }
			public override void ResetValue(object component) { }
			public override bool ShouldSerializeValue(object component) { return false; }
			public override object GetValue(object component) { return ((PropertyTable)component)[spec.Name]; }

			public override void SetValue(object component, object value)
			{
				((PropertyTable)component)[spec.Name] = value;
				OnValueChanged(component, EventArgs.Empty);
			}
		}
		#endregion
	}
}
