/*
 * Holds shared DXF constants: text justification codes, colour sentinels and named colour indices,
 * a 256-entry table mapping a colour index to an RGB colour, linetype sentinels, and a window
 * message number. The colour dialog in this document reads them directly. It stores a colour index
 * and treats COLOR_BYLAYER and COLOR_BYBLOCK as references to a separate layer or block colour. It
 * looks every other index up in CADcolor to paint its swatches and print R, G and B values, so
 * COLOR_BYLAYER, which lies one past the table's last slot, must be resolved before any lookup.
 */
namespace DXFEditor {
 	/// <summary>
 	/// Every member is static or a nested type, so callers read it without creating an instance.
 	/// </summary>
 	public class DXFspec {
	  /// <summary>
	  /// The first six values are consecutive. Left, Center and Right are 0, 1 and 2, and Aligned,
	  /// Middle and Fit continue as 3, 4 and 5.
	  /// </summary>
	  public enum Justification {Left, Center, Right,// for MTEXT, ATTDEF
								Aligned,// for TEXT
								Middle, // for TEXT
								Fit,	// for TEXT
								/// <summary>
								/// From here each row starts at a multiple of 256 and counts up by
								/// one, so a value is row times 256 plus 0, 1 or 2 for left, centre
								/// or right. For example, MiddleRight is 512 + 2 = 514: dividing by
								/// 256 gives row 2, and the remainder 2 matches Right's value.
								/// </summary>
								BottomLeft = 256,	// for ATTDEF 
								BottomCenter,
								BottomRight,
								MiddleLeft = 512,
								MiddleCenter,
								MiddleRight,
								/// <summary>
								/// TopLeft is 3 × 256 = 768, so TopCenter and TopRight take 769 and
								/// 770 implicitly. Adding a member without an explicit value
								/// anywhere after BottomLeft would shift every later value in its
								/// row.
								/// </summary>
								TopLeft = 768,
								TopCenter,
								TopRight};
		/// <summary>
		/// 256 is one past the highest CADcolor index (255), so it is never looked up directly. The
		/// dialog replaces it with the layer's colour, which it shows as white when no layer colour
		/// was given.
		/// </summary>
		public static int COLOR_BYLAYER = 256;
		/// <summary>
		/// 0 is also CADcolor's first slot, but the dialog tests for COLOR_BYBLOCK before indexing.
		/// A colour of 0 is therefore shown as the block's colour and labelled ByBlock, not as
		/// table entry 0.
		/// </summary>
		public static int COLOR_BYBLOCK = 0;
		/// <summary>
		/// Indices 1 through 7 match the CADcolor entries at the same positions: index 1 is (255,
		/// 0, 0), index 2 is (255, 255, 0), and index 7 is (255, 255, 255).
		/// </summary>
		public static int COLOR_RED = 1;
		public static int COLOR_YELLOW = 2;
		public static int COLOR_GREEN = 3;
		public static int COLOR_CYAN = 4;
		public static int COLOR_BLUE = 5;
		public static int COLOR_MAGENTA = 6;
		/// <summary>
		/// The dialog also uses this index for a missing layer or block colour, and its
		/// two-argument constructor passes it as the block colour.
		/// </summary>
		public static int COLOR_WHITE = 7;
		/// <summary>
		/// Indexed by colour number 0 to 255, with each entry given as red, green, blue. Entries 0
		/// to 9 are the named colours followed by two greys. Entries 10 to 249 form 24 hue blocks
		/// of ten, each pairing a full-strength colour at brightness 255, 204, 153, 127 and 76 with
		/// a greyer tint, so index 12 is (204, 0, 0) and index 13 is (204, 102, 102). Entries 250
		/// to 255 are six greys rising to white.
		/// </summary>
		public static System.Drawing.Color[] CADcolor = { //a.k.a AutoCAD Colormap
		  System.Drawing.Color.FromArgb(255, 255, 255),
		  System.Drawing.Color.FromArgb(255, 0, 0),
		  System.Drawing.Color.FromArgb(255, 255, 0),
		  System.Drawing.Color.FromArgb(0, 255, 0),
		  System.Drawing.Color.FromArgb(0, 255, 255),			  
		  System.Drawing.Color.FromArgb(0, 0, 255),
		  System.Drawing.Color.FromArgb(255, 0, 255),
		  System.Drawing.Color.FromArgb(255, 255, 255),
		  System.Drawing.Color.FromArgb(128, 128, 128),
		  System.Drawing.Color.FromArgb(192, 192, 192),
		  System.Drawing.Color.FromArgb(255, 0, 0),
		  System.Drawing.Color.FromArgb(255, 127, 127),
		  System.Drawing.Color.FromArgb(204, 0, 0),
		  System.Drawing.Color.FromArgb(204, 102, 102),
		  System.Drawing.Color.FromArgb(153, 0, 0),
		  System.Drawing.Color.FromArgb(153, 76, 76),
		  System.Drawing.Color.FromArgb(127, 0, 0),
		  System.Drawing.Color.FromArgb(127, 63, 63),
		  System.Drawing.Color.FromArgb(76, 0, 0),
		  System.Drawing.Color.FromArgb(76, 38, 38),
		  System.Drawing.Color.FromArgb(255, 63, 0),
		  System.Drawing.Color.FromArgb(255, 159, 127),
		  System.Drawing.Color.FromArgb(204, 51, 0),
		  System.Drawing.Color.FromArgb(204, 127, 102),
		  System.Drawing.Color.FromArgb(153, 38, 0),
		  System.Drawing.Color.FromArgb(153, 95, 76),
		  System.Drawing.Color.FromArgb(127, 31, 0),
		  System.Drawing.Color.FromArgb(127, 79, 63),
		  System.Drawing.Color.FromArgb(76, 19, 0),
		  System.Drawing.Color.FromArgb(76, 47, 38),
		  System.Drawing.Color.FromArgb(255, 127, 0),
		  System.Drawing.Color.FromArgb(255, 191, 127),
		  System.Drawing.Color.FromArgb(204, 102, 0),
		  System.Drawing.Color.FromArgb(204, 153, 102),
		  System.Drawing.Color.FromArgb(153, 76, 0),
		  System.Drawing.Color.FromArgb(153, 114, 76),
		  System.Drawing.Color.FromArgb(127, 63, 0),
		  System.Drawing.Color.FromArgb(127, 95, 63),
		  System.Drawing.Color.FromArgb(76, 38, 0),
		  System.Drawing.Color.FromArgb(76, 57, 38),
		  System.Drawing.Color.FromArgb(255, 191, 0),
		  System.Drawing.Color.FromArgb(255, 223, 127),
		  System.Drawing.Color.FromArgb(204, 153, 0),
		  System.Drawing.Color.FromArgb(204, 178, 102),
		  System.Drawing.Color.FromArgb(153, 114, 0),
		  System.Drawing.Color.FromArgb(153, 133, 76),
		  System.Drawing.Color.FromArgb(127, 95, 0),
		  System.Drawing.Color.FromArgb(127, 111, 63),
		  System.Drawing.Color.FromArgb(76, 57, 0),
		  System.Drawing.Color.FromArgb(76, 66, 38),
		  System.Drawing.Color.FromArgb(255, 255, 0),
		  System.Drawing.Color.FromArgb(255, 255, 127),
		  System.Drawing.Color.FromArgb(204, 204, 0),
		  System.Drawing.Color.FromArgb(204, 204, 102),
		  System.Drawing.Color.FromArgb(153, 153, 0),
		  System.Drawing.Color.FromArgb(153, 153, 76),
		  System.Drawing.Color.FromArgb(127, 127, 0),
		  System.Drawing.Color.FromArgb(127, 127, 63),
		  System.Drawing.Color.FromArgb(76, 76, 0),
		  System.Drawing.Color.FromArgb(76, 76, 38),
		  System.Drawing.Color.FromArgb(191, 255, 0),
		  System.Drawing.Color.FromArgb(223, 255, 127),
		  System.Drawing.Color.FromArgb(153, 204, 0),
		  System.Drawing.Color.FromArgb(178, 204, 102),
		  System.Drawing.Color.FromArgb(114, 153, 0),
		  System.Drawing.Color.FromArgb(133, 153, 76),
		  System.Drawing.Color.FromArgb(95, 127, 0),
		  System.Drawing.Color.FromArgb(111, 127, 63),
		  System.Drawing.Color.FromArgb(57, 76, 0),
		  System.Drawing.Color.FromArgb(66, 76, 38),
		  System.Drawing.Color.FromArgb(127, 255, 0),
		  System.Drawing.Color.FromArgb(191, 255, 127),
		  System.Drawing.Color.FromArgb(102, 204, 0),
		  System.Drawing.Color.FromArgb(153, 204, 102),
		  System.Drawing.Color.FromArgb(76, 153, 0),
		  System.Drawing.Color.FromArgb(114, 153, 76),
		  System.Drawing.Color.FromArgb(63, 127, 0),
		  System.Drawing.Color.FromArgb(95, 127, 63),
		  System.Drawing.Color.FromArgb(38, 76, 0),
		  System.Drawing.Color.FromArgb(57, 76, 38),
		  System.Drawing.Color.FromArgb(63, 255, 0),
		  System.Drawing.Color.FromArgb(159, 255, 127),
		  System.Drawing.Color.FromArgb(51, 204, 0),
		  System.Drawing.Color.FromArgb(127, 204, 102),
		  System.Drawing.Color.FromArgb(38, 153, 0),
		  System.Drawing.Color.FromArgb(95, 153, 76),
		  System.Drawing.Color.FromArgb(31, 127, 0),
		  System.Drawing.Color.FromArgb(79, 127, 63),
		  System.Drawing.Color.FromArgb(19, 76, 0),
		  System.Drawing.Color.FromArgb(47, 76, 38),
		  System.Drawing.Color.FromArgb(0, 255, 0),
		  System.Drawing.Color.FromArgb(127, 255, 127),
		  System.Drawing.Color.FromArgb(0, 204, 0),
		  System.Drawing.Color.FromArgb(102, 204, 102),
		  System.Drawing.Color.FromArgb(0, 153, 0),
		  System.Drawing.Color.FromArgb(76, 153, 76),
		  System.Drawing.Color.FromArgb(0, 127, 0),
		  System.Drawing.Color.FromArgb(63, 127, 63),
		  System.Drawing.Color.FromArgb(0, 76, 0),
		  System.Drawing.Color.FromArgb(38, 76, 38),
		  System.Drawing.Color.FromArgb(0, 255, 63),
		  System.Drawing.Color.FromArgb(127, 255, 159),
		  System.Drawing.Color.FromArgb(0, 204, 51),
		  System.Drawing.Color.FromArgb(102, 204, 127),
		  System.Drawing.Color.FromArgb(0, 153, 38),
		  System.Drawing.Color.FromArgb(76, 153, 95),
		  System.Drawing.Color.FromArgb(0, 127, 31),
		  System.Drawing.Color.FromArgb(63, 127, 79),
		  System.Drawing.Color.FromArgb(0, 76, 19),
		  System.Drawing.Color.FromArgb(38, 76, 47),
		  System.Drawing.Color.FromArgb(0, 255, 127),
		  System.Drawing.Color.FromArgb(127, 255, 191),
		  System.Drawing.Color.FromArgb(0, 204, 102),
		  System.Drawing.Color.FromArgb(102, 204, 153),
		  System.Drawing.Color.FromArgb(0, 153, 76),
		  System.Drawing.Color.FromArgb(76, 153, 114),
		  System.Drawing.Color.FromArgb(0, 127, 63),
		  System.Drawing.Color.FromArgb(63, 127, 95),
		  System.Drawing.Color.FromArgb(0, 76, 38),
		  System.Drawing.Color.FromArgb(38, 76, 57),
		  System.Drawing.Color.FromArgb(0, 255, 191),
		  System.Drawing.Color.FromArgb(127, 255, 223),
		  System.Drawing.Color.FromArgb(0, 204, 153),
		  System.Drawing.Color.FromArgb(102, 204, 178),
		  System.Drawing.Color.FromArgb(0, 153, 114),
		  System.Drawing.Color.FromArgb(76, 153, 133),
		  System.Drawing.Color.FromArgb(0, 127, 95),
		  System.Drawing.Color.FromArgb(63, 127, 111),
		  System.Drawing.Color.FromArgb(0, 76, 57),
		  System.Drawing.Color.FromArgb(38, 76, 66),
		  System.Drawing.Color.FromArgb(0, 255, 255),
		  System.Drawing.Color.FromArgb(127, 255, 255),
		  System.Drawing.Color.FromArgb(0, 204, 204),
		  System.Drawing.Color.FromArgb(102, 204, 204),
		  System.Drawing.Color.FromArgb(0, 153, 153),
		  System.Drawing.Color.FromArgb(76, 153, 153),
		  System.Drawing.Color.FromArgb(0, 127, 127),
		  System.Drawing.Color.FromArgb(63, 127, 127),
		  System.Drawing.Color.FromArgb(0, 76, 76),
		  System.Drawing.Color.FromArgb(38, 76, 76),
		  System.Drawing.Color.FromArgb(0, 191, 255),
		  System.Drawing.Color.FromArgb(127, 223, 255),
		  System.Drawing.Color.FromArgb(0, 153, 204),
		  System.Drawing.Color.FromArgb(102, 178, 204),
		  System.Drawing.Color.FromArgb(0, 114, 153),
		  System.Drawing.Color.FromArgb(76, 133, 153),
		  System.Drawing.Color.FromArgb(0, 95, 127),
		  System.Drawing.Color.FromArgb(63, 111, 127),
		  System.Drawing.Color.FromArgb(0, 57, 76),
		  System.Drawing.Color.FromArgb(38, 66, 76),
		  System.Drawing.Color.FromArgb(0, 127, 255),
		  System.Drawing.Color.FromArgb(127, 191, 255),
		  System.Drawing.Color.FromArgb(0, 102, 204),
		  System.Drawing.Color.FromArgb(102, 153, 204),
		  System.Drawing.Color.FromArgb(0, 76, 153),
		  System.Drawing.Color.FromArgb(76, 114, 153),
		  System.Drawing.Color.FromArgb(0, 63, 127),
		  System.Drawing.Color.FromArgb(63, 95, 127),
		  System.Drawing.Color.FromArgb(0, 38, 76),
		  System.Drawing.Color.FromArgb(38, 57, 76),
		  System.Drawing.Color.FromArgb(0, 63, 255),
		  System.Drawing.Color.FromArgb(127, 159, 255),
		  System.Drawing.Color.FromArgb(0, 51, 204),
		  System.Drawing.Color.FromArgb(102, 127, 204),
		  System.Drawing.Color.FromArgb(0, 38, 153),
		  System.Drawing.Color.FromArgb(76, 95, 153),
		  System.Drawing.Color.FromArgb(0, 31, 127),
		  System.Drawing.Color.FromArgb(63, 79, 127),
		  System.Drawing.Color.FromArgb(0, 19, 76),
		  System.Drawing.Color.FromArgb(38, 47, 76),
		  System.Drawing.Color.FromArgb(0, 0, 255),
		  System.Drawing.Color.FromArgb(127, 127, 255),
		  System.Drawing.Color.FromArgb(0, 0, 204),
		  System.Drawing.Color.FromArgb(102, 102, 204),
		  System.Drawing.Color.FromArgb(0, 0, 153),
		  System.Drawing.Color.FromArgb(76, 76, 153),
		  System.Drawing.Color.FromArgb(0, 0, 127),
		  System.Drawing.Color.FromArgb(63, 63, 127),
		  System.Drawing.Color.FromArgb(0, 0, 76),
		  System.Drawing.Color.FromArgb(38, 38, 76),
		  System.Drawing.Color.FromArgb(63, 0, 255),
		  System.Drawing.Color.FromArgb(159, 127, 255),
		  System.Drawing.Color.FromArgb(51, 0, 204),
		  System.Drawing.Color.FromArgb(127, 102, 204),
		  System.Drawing.Color.FromArgb(38, 0, 153),
		  System.Drawing.Color.FromArgb(95, 76, 153),
		  System.Drawing.Color.FromArgb(31, 0, 127),
		  System.Drawing.Color.FromArgb(79, 63, 127),
		  System.Drawing.Color.FromArgb(19, 0, 76),
		  System.Drawing.Color.FromArgb(47, 38, 76),
		  System.Drawing.Color.FromArgb(127, 0, 255),
		  System.Drawing.Color.FromArgb(191, 127, 255),
		  System.Drawing.Color.FromArgb(102, 0, 204),
		  System.Drawing.Color.FromArgb(153, 102, 204),
		  System.Drawing.Color.FromArgb(76, 0, 153),
		  System.Drawing.Color.FromArgb(114, 76, 153),
		  System.Drawing.Color.FromArgb(63, 0, 127),
		  System.Drawing.Color.FromArgb(95, 63, 127),
		  System.Drawing.Color.FromArgb(38, 0, 76),
		  System.Drawing.Color.FromArgb(57, 38, 76),
		  System.Drawing.Color.FromArgb(191, 0, 255),
		  System.Drawing.Color.FromArgb(223, 127, 255),
		  System.Drawing.Color.FromArgb(153, 0, 204),
		  System.Drawing.Color.FromArgb(178, 102, 204),
		  System.Drawing.Color.FromArgb(114, 0, 153),
		  System.Drawing.Color.FromArgb(133, 76, 153),
		  System.Drawing.Color.FromArgb(95, 0, 127),
		  System.Drawing.Color.FromArgb(111, 63, 127),
		  System.Drawing.Color.FromArgb(57, 0, 76),
		  System.Drawing.Color.FromArgb(66, 38, 76),
		  System.Drawing.Color.FromArgb(255, 0, 255),
		  System.Drawing.Color.FromArgb(255, 127, 255),
		  System.Drawing.Color.FromArgb(204, 0, 204),
		  System.Drawing.Color.FromArgb(204, 102, 204),
		  System.Drawing.Color.FromArgb(153, 0, 153),
		  System.Drawing.Color.FromArgb(153, 76, 153),
		  System.Drawing.Color.FromArgb(127, 0, 127),
		  System.Drawing.Color.FromArgb(127, 63, 127),
		  System.Drawing.Color.FromArgb(76, 0, 76),
		  System.Drawing.Color.FromArgb(76, 38, 76),
		  System.Drawing.Color.FromArgb(255, 0, 191),
		  System.Drawing.Color.FromArgb(255, 127, 223),
		  System.Drawing.Color.FromArgb(204, 0, 153),
		  System.Drawing.Color.FromArgb(204, 102, 178),
		  System.Drawing.Color.FromArgb(153, 0, 114),
		  System.Drawing.Color.FromArgb(153, 76, 133),
		  System.Drawing.Color.FromArgb(127, 0, 95),
		  System.Drawing.Color.FromArgb(127, 63, 111),
		  System.Drawing.Color.FromArgb(76, 0, 57),
		  System.Drawing.Color.FromArgb(76, 38, 66),
		  System.Drawing.Color.FromArgb(255, 0, 127),
		  System.Drawing.Color.FromArgb(255, 127, 191),
		  System.Drawing.Color.FromArgb(204, 0, 102),
		  System.Drawing.Color.FromArgb(204, 102, 153),
		  System.Drawing.Color.FromArgb(153, 0, 76),
		  System.Drawing.Color.FromArgb(153, 76, 114),
		  System.Drawing.Color.FromArgb(127, 0, 63),
		  System.Drawing.Color.FromArgb(127, 63, 95),
		  System.Drawing.Color.FromArgb(76, 0, 38),
		  System.Drawing.Color.FromArgb(76, 38, 57),
		  System.Drawing.Color.FromArgb(255, 0, 63),
		  System.Drawing.Color.FromArgb(255, 127, 159),
		  System.Drawing.Color.FromArgb(204, 0, 51),
		  System.Drawing.Color.FromArgb(204, 102, 127),
		  System.Drawing.Color.FromArgb(153, 0, 38),
		  System.Drawing.Color.FromArgb(153, 76, 95),
		  System.Drawing.Color.FromArgb(127, 0, 31),
		  System.Drawing.Color.FromArgb(127, 63, 79),
		  System.Drawing.Color.FromArgb(76, 0, 19),
		  System.Drawing.Color.FromArgb(76, 38, 47),
		  System.Drawing.Color.FromArgb(51, 51, 51),
		  System.Drawing.Color.FromArgb(91, 91, 91),
		  System.Drawing.Color.FromArgb(132, 132, 132),
		  System.Drawing.Color.FromArgb(173, 173, 173),
		  System.Drawing.Color.FromArgb(214, 214, 214),
		  System.Drawing.Color.FromArgb(255, 255, 255)
		};
		/// <summary>
		/// Unlike the colour sentinels, the linetype ones are negative: ByLayer is -2 and ByBlock
		/// -1, while COLOR_BYLAYER is 256 and COLOR_BYBLOCK is 0.
		/// </summary>
		public static int LINETYPE_BYLAYER = -2;
		public static int LINETYPE_BYBLOCK = -1;
		/// <summary>
		/// COLOR_COMBINATION and LINETYPE_COMBINATION both use -5. As a colour, -5 lies outside 0
		/// to 256, so it matches no CADcolor slot and neither colour sentinel. The dialog's
		/// ShowColorInfo hides its label for any negative index. As a linetype, -5 is distinct from
		/// the sentinels -2 and -1.
		/// </summary>
		public static int COLOR_COMBINATION = -5;
		public static int LINETYPE_COMBINATION = -5;
		/// <summary>
		/// 0x401 is WM_USER (0x400) plus one, the first value above the start of the range Windows
		/// sets aside for private window messages.
		/// </summary>
		public enum WinMessage	{WM_PROGRESS = 0x401};
	}//class DXFspec
}//namespace DXFEditor
