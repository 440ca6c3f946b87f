/*
 * Static application settings that take their defaults from Initialize and are read from an XML
 * file by Load and written back by Save. Localized strings are looked up through a
 * ResourceManager, and a recent-files list is kept. Initialize must run first, because it sets the
 * settings file path and creates RecentFiles and the resource manager that the other methods use.
 * Load overwrites only the values it finds, so defaults remain for missing elements. Values that
 * Save does not write, such as lastTextHeight, snap distance and colors, start each run from
 * Initialize's values.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Reflection;
using System.Drawing.Drawing2D;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections;
using System.Windows.Forms;

namespace DXFEditor
{
	public class Settings
	{
		public static int HandleHalfSize;
		private static Color editLineColor;
		private static int   editLineWidth;

		public static Pen EditLinePen;

		/// <summary>
		/// Key codes of the keys that the pointer tool handles.
		/// </summary>
		public enum ViGlobalKeys
		{
			/// <summary>
			/// Each member takes its Keys value, so a KeyCode cast to ViGlobalKeys compares
			/// directly. Each zoom direction has two members so that both the keypad key and the
			/// main keyboard key work.
			/// </summary>
			Cancel = Keys.Escape,
			PanLeft = Keys.Left,
			PanRight = Keys.Right,
			PanUp = Keys.Up,
			PanDown = Keys.Down,
			ZoomInAdd = Keys.Add,
			ZoomInPlus = Keys.Oemplus,
			ZoomOutSubtract = Keys.Subtract,
			ZoomOutMinus = Keys.OemMinus
		}

		public enum SelectShiftUsage
		{
			Add,
			Remove
		}

		public enum SelectWindowStyle
		{
			HoldAndDrag,
			ClickAndDrag
		}

		public static SelectWindowStyle selectWindowStyle;
		public static SelectShiftUsage  selectShiftUsage;

		/// <summary>
		/// Each cursor is loaded from an embedded resource, looked up relative to this type's
		/// namespace. A missing resource makes the Cursor constructor throw.
		/// </summary>
		public class CursorList
		{
			public Cursor Empty;
			public Cursor CrossPointer;
			public Cursor CrossPointerEdit;
			public Cursor Pan;
			public Cursor ZoomDynamic;
			public Cursor ZoomWindow;
			public Cursor Invisible;

			public CursorList()
			{
				this.Empty = new Cursor(GetType(), "cursors.Empty.cur");
				this.CrossPointer = new Cursor(GetType(), "cursors.CrossPointer.cur");
				this.CrossPointerEdit = new Cursor(GetType(), "cursors.CrossPointerAction.cur");
				this.Pan = new Cursor(GetType(), "cursors.Pan.cur");
				this.ZoomDynamic = new Cursor(GetType(), "cursors.ZoomDynamic.cur");
				this.ZoomWindow = new Cursor(GetType(), "cursors.ZoomWindow.cur");
				this.Invisible = new Cursor(GetType(), "cursors.Invisible.cur");
			}
		}

		public static CursorList Cursors;

		private static string iniFile;
		public static string applicationDirectory;
		public static System.Collections.ArrayList RecentFiles;

		public static SnapPointType snapMode;
		public static int snapDistance;
		public static bool snapActive;
		public static int snapRectWidth;
		public static Color snapRectColor;

		/// <summary>
		/// Saved and loaded as its integer value, which is 0 for m, 1 for cm and 2 for mm.
		/// </summary>
		public enum DimensionUnits
		{
			m,
			cm,
			mm
		}

		public static bool dimensionDisplayUnits;
		public static DimensionUnits dimensionUnits;
		public static float dimensionTextHeight;
		public static int dimensionDecimalPlaces;
		public static float dimensionScale;
		public static float dimensionTextOffset;

		public static float legendTextHeight;
		public static float legendOffset;

		public static float lastTextHeight;

		public static float circleTextRadiusCoef;

		public static FontFamily fontFamily;

		public static float layerInflateRatio;

		public static bool showKitchenTools;

		public static bool DrawSectors;

		public static bool UseCopyStyle;

		public static bool TestMode;

		/// <summary>
		/// Must run before Load, Save, GetString and AddRecentFile. The settings path is built by
		/// plain concatenation, so appDir needs its own trailing separator.
		/// </summary>
		public static void Initialize(string appDir, string fileName)
		{
			HandleHalfSize = 4;
			editLineColor = System.Drawing.Color.White;
			editLineWidth = 1;
			EditLinePen = new Pen(editLineColor, editLineWidth);

			selectWindowStyle = SelectWindowStyle.HoldAndDrag;
			selectShiftUsage = SelectShiftUsage.Remove;

			applicationDirectory = appDir;
			iniFile = applicationDirectory + fileName;
			
			snapActive = true;
			snapDistance = 10;
			snapRectWidth = 12;
			snapRectColor = Color.Yellow; 
			snapMode = (SnapPointType.Endpoint | SnapPointType.Midpoint | SnapPointType.Center);

			dimensionDisplayUnits = false;
			dimensionUnits = DimensionUnits.cm;
			dimensionTextHeight = 0.1f;
			dimensionScale = 1.0f;
			dimensionDecimalPlaces = 0;
			dimensionTextOffset = 0.01f;

			legendTextHeight = 0.1f;
			legendOffset = 0.15f;

			lastTextHeight = 0.2f;

			circleTextRadiusCoef = 1.4f;

			fontFamily = FontFamily.GenericMonospace;

			layerInflateRatio = 4.0f;

			showKitchenTools = false;

			DrawSectors = false;
			UseCopyStyle = false;
			TestMode = false;

			Cursors = new CursorList();
			RecentFiles = new ArrayList();

			try
			{
				// If this fails, the error is shown and resourceManager stays null. Later
				// GetString calls then end in the general catch and return an empty string.
				resourceManager = new ResourceManager("DXFEditor.language.Messages",Assembly.GetExecutingAssembly());
			}
			catch (Exception e)
			{
				Utils.ShowError(String.Format("Nepodarilo se vytvorit ResourceManager [Culture: {0}]",Thread.CurrentThread.CurrentUICulture.Name),e);
			}
		}

		/// <summary>
		/// Maps cs-CZ to cs and sk-SK to sk, and sends every other UI culture to en. The neutral
		/// culture cs or the culture de-DE, for example, both get English.
		/// </summary>
		public static string GetString(string messageId)
		{
			CultureInfo ci = null;

			try
			{
				if (Thread.CurrentThread.CurrentUICulture.Name == "cs-CZ")
				{
					ci = new CultureInfo("cs");
				}
				else if (Thread.CurrentThread.CurrentUICulture.Name == "sk-SK")
				{
					ci = new CultureInfo("sk");
				}
				else
				{
					ci = new CultureInfo("en");
				}
				// ResourceManager returns null rather than throwing when messageId is not found.
				return resourceManager.GetString(messageId,ci);
			}
			catch (MissingManifestResourceException mmrEx)
			{
				// This exception is shown and then passed on to the caller; any other exception is
				// shown and turned into an empty string.
				Utils.ShowError(String.Format("Nastala chyba v metode GetString [CurrentUICulture: {0}, CultureInfo: {1}, MessageId: {2}]",Thread.CurrentThread.CurrentUICulture.Name, ci.Name, messageId),mmrEx);
				throw mmrEx;
			}
			catch (Exception e)
			{
				Utils.ShowError(String.Format("Nastala chyba v metode GetString [CurrentUICulture: {0}, CultureInfo: {1}, MessageId: {2}]",Thread.CurrentThread.CurrentUICulture.Name, ci.Name, messageId),e);
				return "";
			}
		}

		/// <summary>
		/// Moves an existing entry to the front instead of duplicating it, then trims the list to
		/// five. Example: adding c to [a,b,c,d,e] gives [c,a,b,d,e]; adding f gives [f,a,b,c,d].
		/// IndexOf uses string equality, so paths differing only in case stay separate.
		/// </summary>
		public static void AddRecentFile(string fileName)
		{
			int existPos = RecentFiles.IndexOf(fileName);
			
			if (existPos == -1)
			{
				RecentFiles.Insert(0,fileName);
			}
			else if (existPos >= 0)
			{
				RecentFiles.RemoveAt(existPos);
				RecentFiles.Insert(0,fileName);
			}

			while (RecentFiles.Count > 5)
			{
				RecentFiles.RemoveAt(RecentFiles.Count-1);
			}
		}

		public static void Load()
		{
			if (File.Exists(iniFile))
			{
				try
				{
					XmlDocument iniDoc = new XmlDocument();
					// With no resolver, external resources such as DTDs are not fetched while the
					// file loads.
					iniDoc.XmlResolver = null;
					iniDoc.Load(iniFile);

					XmlNode docElem = iniDoc.DocumentElement;

					// The exception goes to the catch below, which only shows the message, so
					// every setting keeps its current value.
					if (docElem == null || docElem.Name != "DXFEditorSettings")
					{
						throw new Exception(GetString("InvalidFileFormat"));
					}

					if (docElem.HasChildNodes)
					{
						// Snap flags are rebuilt from zero. A file without a true SnapCenter
						// element therefore turns center snapping off even though Initialize
						// enables it.
						snapMode = SnapPointType.None;
						RecentFiles.Clear();

						foreach (XmlNode node in docElem.ChildNodes)
						{
							// A parse failure on any element throws into the catch. Elements
							// handled before it stay applied and later ones keep their earlier
							// values.
							if (node.Name.CompareTo("ShiftToAdd") == 0)
							{
								if (Boolean.Parse(node.InnerText)) selectShiftUsage = SelectShiftUsage.Add;
								else selectShiftUsage = SelectShiftUsage.Remove;
							}
							if (node.Name.CompareTo("HoldAndDrag") == 0)
							{
								if (Boolean.Parse(node.InnerText)) selectWindowStyle = SelectWindowStyle.HoldAndDrag;
								else selectWindowStyle = SelectWindowStyle.ClickAndDrag;
							}
							if (node.Name.CompareTo("SnapEndPoint") == 0 && Boolean.Parse(node.InnerText)) snapMode |= SnapPointType.Endpoint;
							if (node.Name.CompareTo("SnapMidPoint") == 0 && Boolean.Parse(node.InnerText)) snapMode |= SnapPointType.Midpoint;
							if (node.Name.CompareTo("SnapCenter") == 0 && Boolean.Parse(node.InnerText)) snapMode |= SnapPointType.Center;
							if (node.Name.CompareTo("SnapIntersection") == 0 && Boolean.Parse(node.InnerText)) snapMode |= SnapPointType.Intersection;
							if (node.Name.CompareTo("DimensionScale") == 0) dimensionScale = Utils.ParseFloat(node.InnerText);
							if (node.Name.CompareTo("DimensionUnits") == 0) dimensionUnits = (DimensionUnits)Int32.Parse(node.InnerText);
							if (node.Name.CompareTo("DimensionDisplayUnits") == 0) dimensionDisplayUnits = Boolean.Parse(node.InnerText);
							if (node.Name.CompareTo("DimensionTextHeight") == 0) dimensionTextHeight = Utils.ParseFloat(node.InnerText);
							if (node.Name.CompareTo("DimensionDecimalPlaces") == 0) dimensionDecimalPlaces = Int32.Parse(node.InnerText);
							if (node.Name.CompareTo("LayerInflateRatio") == 0) layerInflateRatio = Utils.ParseFloat(node.InnerText);
							if (node.Name.CompareTo("ShowKitchenTools") == 0) showKitchenTools = Boolean.Parse(node.InnerText);
							if (node.Name.CompareTo("RecentFiles") == 0 && node.HasChildNodes)
							{
								foreach(XmlNode fileNode in node.ChildNodes)
								{
									// Entries are appended in file order without the five-entry
									// trimming that AddRecentFile applies.
									RecentFiles.Add(fileNode.InnerText);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show("Failed to load settings: " + ex.Message);
				}
			}
		}

		public static void Save()
		{
			// Overwrites the settings file in the system's default encoding. There is no catch
			// here, so a write failure reaches the caller.
			XmlTextWriter xtw = new XmlTextWriter(iniFile, Encoding.Default);

			xtw.Formatting = Formatting.Indented;

			xtw.WriteStartDocument();
			xtw.WriteComment("This is a configuration file used by DXF Editor application");
			xtw.WriteStartElement("DXFEditorSettings");

			xtw.WriteStartElement("ShiftToAdd");
			xtw.WriteString((selectShiftUsage == SelectShiftUsage.Add).ToString());
			xtw.WriteEndElement();

			xtw.WriteStartElement("HoldAndDrag");
			xtw.WriteString((selectWindowStyle == SelectWindowStyle.HoldAndDrag).ToString());
			xtw.WriteEndElement();

			xtw.WriteStartElement("SnapEndPoint");
			xtw.WriteString((((snapMode&SnapPointType.Endpoint)==SnapPointType.Endpoint)).ToString());
			xtw.WriteEndElement();
			xtw.WriteStartElement("SnapMidPoint");
			xtw.WriteString((((snapMode&SnapPointType.Midpoint)==SnapPointType.Midpoint)).ToString());
			xtw.WriteEndElement();
			xtw.WriteStartElement("SnapCenter");
			xtw.WriteString((((snapMode&SnapPointType.Center)==SnapPointType.Center)).ToString());
			xtw.WriteEndElement();
			xtw.WriteStartElement("SnapIntersection");
			xtw.WriteString((((snapMode&SnapPointType.Intersection)==SnapPointType.Intersection)).ToString());
			xtw.WriteEndElement();
			xtw.WriteStartElement("DimensionScale");
			xtw.WriteString(dimensionScale.ToString());
			xtw.WriteEndElement();
			xtw.WriteStartElement("DimensionUnits");
			xtw.WriteString(((int)dimensionUnits).ToString());
			xtw.WriteEndElement();
			xtw.WriteStartElement("DimensionDisplayUnits");
			xtw.WriteString(dimensionDisplayUnits.ToString());
			xtw.WriteEndElement();
			xtw.WriteStartElement("DimensionTextHeight");
			xtw.WriteString(dimensionTextHeight.ToString());
			xtw.WriteEndElement();
			xtw.WriteStartElement("DimensionDecimalPlaces");
			xtw.WriteString(dimensionDecimalPlaces.ToString());
			xtw.WriteEndElement();
			xtw.WriteStartElement("LayerInflateRatio");
			xtw.WriteString(layerInflateRatio.ToString());
			xtw.WriteEndElement();
			xtw.WriteStartElement("ShowKitchenTools");
			xtw.WriteString(showKitchenTools.ToString());
			xtw.WriteEndElement();
			xtw.WriteStartElement("RecentFiles");
			foreach (string recentFile in RecentFiles)
			{
				xtw.WriteStartElement("File");
				xtw.WriteString(recentFile);
				xtw.WriteEndElement();
			}
			xtw.WriteEndElement();

			xtw.WriteEndElement();
			xtw.WriteEndDocument();
			xtw.Close();
		}

		/// <summary>
		/// Returns an empty string for a value outside the three named members, for example one
		/// cast from an out-of-range integer in the settings file.
		/// </summary>
		public static string GetUnitString(DimensionUnits unit)
		{
			switch(unit)
			{
				case DimensionUnits.m:  return "m";
				case DimensionUnits.cm: return "cm";
				case DimensionUnits.mm: return "mm";
			}
			return "";
		}


		static private ResourceManager resourceManager;

		
	}
}
