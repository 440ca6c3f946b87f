using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace DXFEditor
{
	/// <summary>
	/// Class that represents a line type of a drawing.
	/// </summary>
	public class LineType
	{
		#region Variables
		/// <summary>
		/// Saves the name of the line type.
		/// </summary>
		private string name;
		/// <summary>
		/// Saves the description of the line type.
		/// </summary>
		private string descriptiveText;
		/// <summary>
		/// Saves the special flags of the line type.
		/// </summary>
		private int flags;
		/// <summary>
		/// Saves the number of elements in the pattern of the line type.
		/// </summary>
		private int elementCount;
		/// <summary>
		/// Saves the array of elements pof the pattern of the line type.
		/// </summary>
		private float[] elements;
		/// <summary>
		/// Saves the total length of a line type pattern.
		/// </summary>
		private float patternLength;
		/// <summary>
		/// Saves the dashstyle corresponding to this line type.
		/// </summary>
		private System.Drawing.Drawing2D.DashStyle dashStyle;
		#endregion
		#region Constructor
		/// <summary>
		/// Public constructor for a line type.
		/// </summary>
		/// <param name="style">Style that represents the Line type</param>
		public LineType(System.Drawing.Drawing2D.DashStyle style)
		{
			flags = 0;
			descriptiveText = "";
			elementCount = 0;
			patternLength = 0.0f;
			dashStyle = style;
			name = dashStyle.ToString();
		}
		#endregion
		#region Functions
		/// <summary>
		/// Loads the line type information from a Xml node.
		/// </summary>
		/// <param name="node">Xml node with the line type information</param>
		public void LoadFromStream(XmlNode node)
		{
			// The style defaults to Custom before parsing, so a node without dashStyle is treated
			// as a custom pattern.
			dashStyle = DashStyle.Custom;
			if (node["name"] != null)
				name = node["name"].InnerText;
			if (node["dashStyle"] != null)
				dashStyle = (DashStyle)Int32.Parse(node["dashStyle"].InnerText);
			if (node["descriptiveText"] != null)
				descriptiveText = node["descriptiveText"].InnerText;
			if (node["standardFlags"] != null)
				flags = Int32.Parse(node["standardFlags"].InnerText);
			if (node["elementsNumber"] != null)
				elementCount = Int32.Parse(node["elementsNumber"].InnerText);
			if (node["patternLength"] != null)
				patternLength = Utils.ParseFloat(node["patternLength"].InnerText);
			if (node["elements"] != null)
			{
				// The array is sized from elementCount, so elementsNumber must appear before or
				// alongside elements. If it is missing, an earlier count or zero is used. Fewer
				// child nodes than the count makes ChildNodes[i] null and throws.
				elements = new float[elementCount];
				for (int i = 0; i < elementCount; i++)
				{
					XmlNode child = node["elements"].ChildNodes[i];
					// The stored lengths are absolute values, so the sign that marks gaps in the
					// saved form is dropped on load.
					elements[i] = Math.Abs(Utils.ParseFloat(child.InnerText));
				}
			}
		}
		/// <summary>
		/// Saves the line type information in a Xml stream.
		/// </summary>
		/// <param name="writer">Xml text writer to save the line type information</param>
		public void SaveToStream(XmlTextWriter writer)
		{
			writer.WriteStartElement("lineType");
			writer.WriteElementString("name", name);
			writer.WriteElementString("dashStyle", ((int)dashStyle).ToString());
			writer.WriteElementString("descriptiveText", descriptiveText);
			writer.WriteElementString("standardFlags", flags.ToString());
			// A Solid style writes no pattern elements at all.
			if (dashStyle == DashStyle.Custom)
			{
				writer.WriteElementString("elementsNumber", elementCount.ToString());
				writer.WriteElementString("patternLength", patternLength.ToString());
				writer.WriteStartElement("elements");
				if (elements != null)
					foreach (float element in elements)
						writer.WriteElementString("element", element.ToString());
				writer.WriteEndElement();
			}
			else if (dashStyle != DashStyle.Solid)
			{
				Pen pen = new Pen(Color.Black);
				pen.DashStyle = dashStyle;
				writer.WriteElementString("elementsNumber", pen.DashPattern.Length.ToString());
				// For built-in styles the length is recomputed from GDI+'s own dash pattern and
				// stored back in the field as a side effect of saving.
				patternLength = 0.0f;
				foreach (float element in pen.DashPattern)
					patternLength += element;
				writer.WriteElementString("patternLength", patternLength.ToString());
				writer.WriteStartElement("elements");
				int count = 0;
				foreach (float element in pen.DashPattern)
				{
					// Elements alternate dash and gap: even positions are written positive (drawn)
					// and odd positions negative (gap). Example: a pattern of 3,1 is written as
					// 3,-1.
					if (count++ % 2 == 0)
						writer.WriteElementString("element", element.ToString());
					else
						writer.WriteElementString("element", (-element).ToString());
				}
				pen.Dispose();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		#endregion
		#region Properties
		/// <summary>
		/// Read-only property to return the line type name.
		/// </summary>
		public string Name
		{
			get { return name; }
		}
		/// <summary>
		/// Read-only property to return the line type description.
		/// </summary>
		public string Description
		{
			get { return descriptiveText; }
		}
		/// <summary>
		/// Read-only property to return the number of elements in the line type pattern.
		/// </summary>
		public int ElementCount
		{
			get { return elementCount; }
		}
		/// <summary>
		/// Read-only property to return the pattern elements array.
		/// </summary>
		public float[] Elements
		{
			get { return elements; }
		}
		/// <summary>
		/// Read-only property to return the line dash style.
		/// </summary>
		public System.Drawing.Drawing2D.DashStyle Style
		{
			get { return dashStyle; }
		}
		/// <summary>
		/// Read-only property to return a pen with this line type.
		/// </summary>
		public Pen Pen
		{
			get
			{
				// A new Pen is created on every read, and the caller owns it.
				Pen pen = new Pen(Color.Black);
				if (dashStyle == DashStyle.Custom)
				{
					// A custom pattern is approximated by element count: 3 elements with a zero
					// first element give Dot, otherwise Dash, and 4 or more give DashDot. Counts
					// of 1 or 2 stay solid.
					if (elementCount > 0)
					{
						if (elementCount == 3)
						{
							if (elements[0] == 0.0)
								pen.DashStyle = DashStyle.Dot;
							else
								pen.DashStyle = DashStyle.Dash;
						}
						else if (elementCount >= 4)
							pen.DashStyle = DashStyle.DashDot;
					}
				}
				else
					pen.DashStyle = dashStyle;
				return pen;
			}
		}
		#endregion
	}
}
