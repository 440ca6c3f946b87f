/*
 * Stand-in for CADIO.dll, the native DXF <-> XML converter library that the program was built
 * against and that cannot be had. It exports the same two functions, with C linkage, the C
 * calling convention, ANSI paths and a nonzero result for success:
 *
 *   ConvertDxfToXml(dxfFileName, xmlFileName, hWndProgress)
 *   ConvertXmlToDxf(xmlFileName, dxfFileName, hWndProgress)
 *
 * The XML side is the program's own drawing format, as Drawing.SaveToStream writes it and
 * Drawing.LoadFromStream reads it. DXF is read and written by dxflib, XML by tinyxml2.
 * hWndProgress is a Windows window handle, which has no counterpart here: no progress
 * messages are posted to it. The program builds paths with '\', so both separators are taken.
 * A file that cannot be read, or is not DXF (or not a drawing), returns 0 and writes nothing.
 */

#include <dxflib/dl_dxf.h>
#include <dxflib/dl_creationadapter.h>
#include <tinyxml2.h>

#include <algorithm>
#include <cctype>
#include <cmath>
#include <cstdio>
#include <cstdlib>
#include <locale.h>
#include <string>
#include <strings.h>
#include <vector>

using tinyxml2::XMLDocument;
using tinyxml2::XMLElement;

namespace
{
	const double PI = 3.14159265358979323846;

	std::string path(const char* name)
	{
		std::string s(name ? name : "");
		std::replace(s.begin(), s.end(), '\\', '/');
		return s;
	}

	bool same(const std::string& a, const std::string& b)
	{
		return strcasecmp(a.c_str(), b.c_str()) == 0;
	}

	/// A number as the XML holds it: '.' for the decimal point, no exponent, no trailing zeros.
	std::string number(double value)
	{
		char buffer[400];
		snprintf(buffer, sizeof buffer, "%.6f", value);
		std::string s(buffer);
		s.erase(s.find_last_not_of('0') + 1);
		if (s.back() == '.')
			s.pop_back();
		return s == "-0" ? "0" : s;
	}

	/// The program writes some numbers in its culture (LineType), so ',' is taken as '.' too.
	double real(const char* text, double fallback = 0.0)
	{
		if (!text || !*text)
			return fallback;
		std::string s(text);
		std::replace(s.begin(), s.end(), ',', '.');
		return strtod(s.c_str(), nullptr);
	}

	void putUtf8(std::string& out, unsigned code)
	{
		if (code < 0x80)
			out += (char)code;
		else if (code < 0x800)
		{
			out += (char)(0xC0 | (code >> 6));
			out += (char)(0x80 | (code & 0x3F));
		}
		else
		{
			out += (char)(0xE0 | (code >> 12));
			out += (char)(0x80 | ((code >> 6) & 0x3F));
			out += (char)(0x80 | (code & 0x3F));
		}
	}

	/// Length of the UTF-8 sequence at s[i], or 0 if there is none.
	size_t utf8Length(const std::string& s, size_t i)
	{
		unsigned char c = s[i];
		size_t n = c >= 0xF0 && c < 0xF5 ? 4 : c >= 0xE0 ? 3 : c >= 0xC2 && c < 0xE0 ? 2 : 0;
		if (i + n > s.size())
			return 0;
		for (size_t k = 1; k < n; k++)
			if (((unsigned char)s[i + k] & 0xC0) != 0x80)
				return 0;
		return n;
	}

	/// DXF text to UTF-8: \U+XXXX escapes are decoded, bytes that are not UTF-8 are read as
	/// Latin-1 (DXF files are written in a code page).
	std::string fromDxf(const std::string& s)
	{
		std::string out;
		for (size_t i = 0; i < s.size(); )
		{
			unsigned char c = s[i];
			if (c == '\\' && i + 7 <= s.size() && (s[i + 1] == 'U' || s[i + 1] == 'u') && s[i + 2] == '+'
				&& std::all_of(s.begin() + i + 3, s.begin() + i + 7, ::isxdigit))
			{
				putUtf8(out, (unsigned)strtoul(s.substr(i + 3, 4).c_str(), nullptr, 16));
				i += 7;
			}
			else if (c < 0x80)
				out += s[i++];
			else if (size_t n = utf8Length(s, i))
			{
				out += s.substr(i, n);
				i += n;
			}
			else
			{
				putUtf8(out, c);
				i++;
			}
		}
		return out;
	}

	/// UTF-8 to DXF text: characters past ASCII become \U+XXXX.
	std::string toDxf(const char* text)
	{
		std::string s(text ? text : ""), out;
		for (size_t i = 0; i < s.size(); )
		{
			size_t n = (unsigned char)s[i] < 0x80 ? 1 : utf8Length(s, i);
			unsigned code = n > 1 ? (unsigned char)s[i] & (0xFF >> (n + 1)) : (unsigned char)s[i];
			for (size_t k = 1; k < n; k++)
				code = (code << 6) | ((unsigned char)s[i + k] & 0x3F);
			if (n == 1)
				out += s[i];
			else if (n == 0 || code > 0xFFFF)
				out += '?';
			else
			{
				char escape[16];
				snprintf(escape, sizeof escape, "\\U+%04X", code);
				out += escape;
			}
			i += n ? n : 1;
		}
		return out;
	}

	/// Runs the conversions with the "C" locale, so numbers use '.' whatever the host set.
	struct CLocale
	{
		locale_t c = newlocale(LC_ALL_MASK, "C", (locale_t)0);
		locale_t old = uselocale(c);
		~CLocale()
		{
			uselocale(old);
			freelocale(c);
		}
	};

	/*********************************************************************************/
	/* DXF to XML                                                                     */

	struct LineTypeRecord
	{
		std::string name, description;
		int flags;
		double length;
		std::vector<double> dashes;
	};

	struct LayerRecord
	{
		std::string name, lineType;
		int color;
		bool visible, frozen;
		std::vector<XMLElement*> entities;
	};

	struct BlockRecord
	{
		std::string name;
		double x, y;
		int flags;
		std::vector<XMLElement*> entities;
	};

	class DxfReader : public DL_CreationAdapter
	{
	public:
		XMLDocument doc;
		bool isDxf = false;
		int entityCount = 0;
		std::vector<LineTypeRecord> lineTypes;
		std::vector<LayerRecord> layers;
		std::vector<BlockRecord> blocks;

		void processCodeValuePair(unsigned int code, const std::string& value) override
		{
			if (code == 0 && value == "SECTION")
				isDxf = true;
		}

		void addLinetype(const DL_LinetypeData& data) override
		{
			// dxflib reports the dashes first. BYLAYER and BYBLOCK are no line types,
			// CONTINUOUS is the program's Solid.
			if (!same(data.name, "BYLAYER") && !same(data.name, "BYBLOCK") && !same(data.name, "CONTINUOUS"))
				lineTypes.push_back(LineTypeRecord{fromDxf(data.name), fromDxf(data.description), data.flags, data.patternLength, dashes});
			dashes.clear();
		}

		void addLinetypeDash(double length) override
		{
			dashes.push_back(length);
		}

		void addLayer(const DL_LayerData& data) override
		{
			// DXF marks an off layer with a negative colour.
			int color = attributes.getColor();
			if (findLayer(data.name))
				return;
			layers.push_back(LayerRecord{data.name, attributes.getLinetype(), color < 0 ? -color : color,
				!data.off && color >= 0, (data.flags & 1) != 0, {}});
		}

		void addBlock(const DL_BlockData& data) override
		{
			// *Model_Space, *Paper_Space and anonymous blocks (dimension pictures, ...) are not
			// blocks of the drawing.
			block = data.name.empty() || data.name[0] == '*' ? SKIP : (int)blocks.size();
			if (block != SKIP)
				blocks.push_back(BlockRecord{data.name, data.bpx, data.bpy, data.flags, {}});
		}

		void endBlock() override
		{
			block = MODEL;
		}

		void addLine(const DL_LineData& data) override
		{
			if (XMLElement* e = entity("EntityLine"))
			{
				point(e, "point", data.x1, data.y1);
				point(e, "endPoint", data.x2, data.y2);
			}
		}

		void addCircle(const DL_CircleData& data) override
		{
			if (XMLElement* e = entity("EntityCircle"))
			{
				circle(e, data.cx, data.cy, data.radius);
			}
		}

		void addArc(const DL_ArcData& data) override
		{
			if (XMLElement* e = entity("EntityArc"))
			{
				// Degrees both sides; the program keeps a positive sweep, so the end angle
				// follows the start angle.
				double end = data.angle2;
				while (end <= data.angle1)
					end += 360.0;
				circle(e, data.cx, data.cy, data.radius);
				text(e, "startAngle", number(data.angle1));
				text(e, "endAngle", number(end));
			}
		}

		void addEllipse(const DL_EllipseData& data) override
		{
			// The program keeps the major axis end point absolute, and major over minor as ratio.
			// It has whole ellipses only.
			if (data.ratio <= 0.0)
				return;
			if (XMLElement* e = entity("EntityEllipse"))
			{
				double major = std::hypot(data.mx, data.my);
				point(e, "point", data.cx, data.cy);
				extend(data.cx - major, data.cy - major);
				extend(data.cx + major, data.cy + major);
				point(e, "endPoint", data.cx + data.mx, data.cy + data.my);
				text(e, "ratio", number(1.0 / data.ratio));
			}
		}

		void addPolyline(const DL_PolylineData& data) override
		{
			// Polygon meshes and polyface meshes are no polylines.
			if (data.flags & (16 | 64))
			{
				points = nullptr;
				return;
			}
			if (XMLElement* e = entity("EntityPolyLine"))
			{
				text(e, "closed", data.flags & 1 ? "True" : "False");
				text(e, "flag", std::to_string(data.flags));
				points = e->InsertNewChildElement("points");
			}
		}

		void addVertex(const DL_VertexData& data) override
		{
			if (points)
				point(points, "point", data.x, data.y);
		}

		void addText(const DL_TextData& data) override
		{
			// The program's justification is vertical * 256 + horizontal, as DXF codes 73 and
			// 72. Aligned and fit text is placed as left text.
			int horizontal = data.hJustification, vertical = data.vJustification;
			int justification = vertical > 0 && horizontal <= 2 ? vertical * 256 + horizontal
				: horizontal == 3 || horizontal == 5 ? 0 : horizontal;
			textEntity(data.ipx, data.ipy, justification ? data.apx : 0.0, justification ? data.apy : 0.0,
				fromDxf(data.text), justification, data.height, data.angle, data.xScaleFactor, data.textGenerationFlags);
		}

		void addMTextChunk(const std::string& chunk) override
		{
			mtextChunks += chunk;
		}

		void addMText(const DL_MTextData& data) override
		{
			// Attachment 1..9 runs top left to bottom right.
			int row = (data.attachmentPoint - 1) / 3, column = (data.attachmentPoint - 1) % 3;
			std::string value = fromDxf(mtextChunks + data.text);
			mtextChunks.clear();
			for (size_t i; (i = value.find("\\P")) != std::string::npos; )
				value.replace(i, 2, "\n");
			textEntity(data.ipx, data.ipy, data.ipx, data.ipy, value, (3 - row) * 256 + column, data.height,
				data.angle, 1.0, 0);
		}

		void addInsert(const DL_InsertData& data) override
		{
			if (data.name.empty() || data.name[0] == '*')
				return;
			if (XMLElement* e = entity("EntityInsert"))
			{
				point(e, "point", data.ipx, data.ipy);
				text(e, "blockName", fromDxf(data.name));
				text(e, "scaleX", number(data.sx));
				text(e, "scaleY", number(data.sy));
				text(e, "rotationAngle", number(data.angle));
			}
		}

		void addDimLinear(const DL_DimensionData& data, const DL_DimLinearData& edata) override
		{
			// The program tells a horizontal dimension by the line point sharing X with the second
			// point, a vertical one by sharing Y.
			if (XMLElement* e = entity("EntityDimension"))
			{
				double angle = std::fmod(std::fabs(edata.angle), 180.0);
				double x = std::fabs(angle) < 1e-6 ? edata.dpx2 : data.dpx;
				double y = std::fabs(angle - 90.0) < 1e-6 ? edata.dpy2 : data.dpy;
				point(e, "point", edata.dpx1, edata.dpy1);
				point(e, "secondPoint", edata.dpx2, edata.dpy2);
				point(e, "linePoint", x, y);
				text(e, "text", data.text == "<>" ? "" : fromDxf(data.text));
				text(e, "rotationAngle", number(edata.angle));
			}
		}

		bool write(const std::string& xmlFile)
		{
			// The program makes the first layer active, so a drawing needs one. Layer 0, which
			// every DXF has and which this converter adds on writing, is left out when empty.
			block = SKIP;
			if (layers.empty())
				layerFor("0");
			auto zero = std::find_if(layers.begin(), layers.end(), [](const LayerRecord& layer) { return layer.name == "0"; });
			if (layers.size() > 1 && zero != layers.end() && zero->entities.empty())
				layers.erase(zero);
			if (!anyPoint)
			{
				maxX = maxY = 1000.0;
			}
			if (maxX - minX <= 0.0)
				maxX = minX + 1.0;
			if (maxY - minY <= 0.0)
				maxY = minY + 1.0;

			doc.InsertFirstChild(doc.NewDeclaration());
			XMLElement* root = doc.NewElement("DXFEditorDrawing");
			doc.InsertEndChild(root);
			root->SetAttribute("entityCount", entityCount);
			XMLElement* bounds = root->InsertNewChildElement("bounds");
			point(bounds, "point", minX, minY);
			point(bounds, "point", maxX, maxY);

			XMLElement* list = root->InsertNewChildElement("lineTypes");
			for (const LineTypeRecord& type : lineTypes)
			{
				XMLElement* e = list->InsertNewChildElement("lineType");
				text(e, "name", type.name);
				text(e, "dashStyle", "5");	// DashStyle.Custom
				text(e, "descriptiveText", type.description);
				text(e, "standardFlags", std::to_string(type.flags));
				text(e, "elementsNumber", std::to_string(type.dashes.size()));
				text(e, "patternLength", number(type.length));
				XMLElement* elements = e->InsertNewChildElement("elements");
				for (double dash : type.dashes)
					text(elements, "element", number(dash));
			}

			list = root->InsertNewChildElement("blocks");
			for (const BlockRecord& block : blocks)
			{
				XMLElement* e = list->InsertNewChildElement("block");
				text(e, "name", fromDxf(block.name));
				point(e, "basePoint", block.x, block.y);
				text(e, "flags", std::to_string(block.flags));
				addAll(e->InsertNewChildElement("entities"), block.entities);
			}

			list = root->InsertNewChildElement("layers");
			for (const LayerRecord& layer : layers)
			{
				XMLElement* e = list->InsertNewChildElement("layer");
				std::string lineType = lineTypeName(layer.lineType);
				text(e, "name", fromDxf(layer.name));
				// A layer from a DXF keeps its name there as its internal name.
				text(e, "internalName", fromDxf(layer.name));
				text(e, "visible", layer.visible ? "True" : "False");
				text(e, "frozen", layer.frozen ? "True" : "False");
				text(e, "color", std::to_string(layer.color >= 1 && layer.color <= 255 ? layer.color : 7));
				text(e, "lineType", lineType.empty() || lineType == "ByLayer" || lineType == "ByBlock" ? "Solid" : lineType);
				addAll(e->InsertNewChildElement("entities"), layer.entities);
			}
			return doc.SaveFile(xmlFile.c_str()) == tinyxml2::XML_SUCCESS;
		}

	private:
		static const int MODEL = -1, SKIP = -2;
		int block = MODEL;
		XMLElement* points = nullptr;
		std::string mtextChunks;
		std::vector<double> dashes;
		bool anyPoint = false;
		double minX = 0, minY = 0, maxX = 0, maxY = 0;

		LayerRecord* findLayer(const std::string& name)
		{
			for (LayerRecord& layer : layers)
				if (same(layer.name, name))
					return &layer;
			return nullptr;
		}

		LayerRecord& layerFor(const std::string& name)
		{
			if (LayerRecord* layer = findLayer(name))
				return *layer;
			layers.push_back(LayerRecord{name, "CONTINUOUS", 7, true, false, {}});
			return layers.back();
		}

		/// The program's name for a DXF line type, or "" for an unknown one.
		std::string lineTypeName(const std::string& name)
		{
			if (name.empty() || same(name, "BYLAYER"))
				return "ByLayer";
			if (same(name, "BYBLOCK"))
				return "ByBlock";
			if (same(name, "CONTINUOUS"))
				return "Solid";
			std::string utf8 = fromDxf(name);
			for (const LineTypeRecord& type : lineTypes)
				if (same(type.name, utf8))
					return type.name;
			return "";
		}

		/// A new entity element with the common elements (Entity.SaveDataToStream), in the
		/// current block or the layer of its attributes; null for an entity that is skipped.
		XMLElement* entity(const char* name)
		{
			points = nullptr;
			if (block == SKIP || (block == MODEL && attributes.isInPaperSpace()))
				return nullptr;
			XMLElement* e = doc.NewElement(name);
			(block == MODEL ? layerFor(attributes.getLayer()).entities : blocks[block].entities).push_back(e);
			int color = std::abs(attributes.getColor());
			std::string lineType = lineTypeName(attributes.getLinetype());
			text(e, "color", std::to_string(std::min(color, 256)));
			text(e, "lineWidth", "1");
			text(e, "lineType", lineType.empty() ? "ByLayer" : lineType);
			entityCount++;
			return e;
		}

		void textEntity(double x, double y, double x2, double y2, const std::string& value, int justification,
			double height, double radians, double widthFactor, int generationFlag)
		{
			if (XMLElement* e = entity("EntityText"))
			{
				point(e, "point", x, y);
				text(e, "text", value);
				text(e, "justification", std::to_string(justification));
				text(e, "height", number(height));
				text(e, "rotationAngle", number(radians * 180.0 / PI));
				text(e, "widthFactor", number(widthFactor));
				text(e, "oblique", "0");
				text(e, "generationFlag", std::to_string(generationFlag));
				// Left text leaves its second point unused; it does not grow the bounds.
				point(e, "secondPoint", x2, y2, justification != 0);
			}
		}

		void circle(XMLElement* e, double x, double y, double radius)
		{
			point(e, "point", x, y);
			extend(x - radius, y - radius);
			extend(x + radius, y + radius);
			text(e, "radius", number(radius));
		}

		void text(XMLElement* parent, const char* name, const std::string& value)
		{
			parent->InsertNewChildElement(name)->SetText(value.c_str());
		}

		void point(XMLElement* parent, const char* name, double x, double y, bool grows = true)
		{
			XMLElement* e = parent->InsertNewChildElement(name);
			e->SetAttribute("x", number(x).c_str());
			e->SetAttribute("y", number(y).c_str());
			if (grows)
				extend(x, y);
		}

		/// Grows the drawing bounds; only model space counts.
		void extend(double x, double y)
		{
			if (block != MODEL)
				return;
			minX = anyPoint ? std::min(minX, x) : x;
			minY = anyPoint ? std::min(minY, y) : y;
			maxX = anyPoint ? std::max(maxX, x) : x;
			maxY = anyPoint ? std::max(maxY, y) : y;
			anyPoint = true;
		}

		static void addAll(XMLElement* parent, const std::vector<XMLElement*>& entities)
		{
			for (XMLElement* e : entities)
				parent->InsertEndChild(e);
		}
	};

	/*********************************************************************************/
	/* XML to DXF                                                                     */

	class DxfWriter
	{
	public:
		DxfWriter(XMLElement* root) : root(root)
		{
			for (XMLElement* e = first(root, "lineTypes"); e; e = e->NextSiblingElement("lineType"))
				lineTypes.push_back(value(e, "name"));
		}

		bool write(const std::string& dxfFile)
		{
			DL_WriterA* dw = dxf.out(dxfFile.c_str(), DL_VERSION_2000);
			if (!dw)
				return false;
			dxf.writeHeader(*dw);
			dw->sectionEnd();
			dw->sectionTables();
			dxf.writeVPort(*dw);

			// The program's Solid is DXF's CONTINUOUS; gaps are negative in DXF, while the program
			// keeps lengths only, dash and gap in turn.
			std::vector<XMLElement*> types;
			for (XMLElement* e = first(root, "lineTypes"); e; e = e->NextSiblingElement("lineType"))
				if (!special(dxfLineType(value(e, "name"))) && value(e, "name") != "Solid" && !same(value(e, "name"), "CONTINUOUS"))
					types.push_back(e);
			dw->tableLinetypes((int)types.size() + 3);
			dxf.writeLinetype(*dw, DL_LinetypeData("BYBLOCK", "", 0, 0, 0.0));
			dxf.writeLinetype(*dw, DL_LinetypeData("BYLAYER", "", 0, 0, 0.0));
			dxf.writeLinetype(*dw, DL_LinetypeData("CONTINUOUS", "Solid line", 0, 0, 0.0));
			for (XMLElement* e : types)
			{
				std::vector<double> dashes;
				double length = 0.0;
				int i = 0;
				for (XMLElement* d = first(e, "elements"); d; d = d->NextSiblingElement("element"), i++)
				{
					double dash = std::fabs(real(d->GetText()));
					dashes.push_back(i % 2 ? -dash : dash);
					length += dash;
				}
				dxf.writeLinetype(*dw, DL_LinetypeData(toDxf(value(e, "name").c_str()), toDxf(value(e, "descriptiveText").c_str()),
					(int)real(value(e, "standardFlags").c_str()), (int)dashes.size(), real(value(e, "patternLength").c_str(), length),
					dashes.empty() ? nullptr : dashes.data()));
			}
			dw->tableEnd();

			// Layer 0 must be there; dxflib gives an off layer its negative colour.
			std::vector<XMLElement*> layers = children(root, "layers", "layer");
			bool hasZero = std::any_of(layers.begin(), layers.end(), [this](XMLElement* e) { return value(e, "name") == "0"; });
			dw->tableLayers((int)layers.size() + (hasZero ? 0 : 1));
			if (!hasZero)
				dxf.writeLayer(*dw, DL_LayerData("0", 0), DL_Attributes("", 7, -1, "CONTINUOUS", 1.0));
			for (XMLElement* e : layers)
			{
				bool visible = !same(value(e, "visible"), "False");
				int color = atoi(value(e, "color").c_str());
				std::string lineType = dxfLineType(value(e, "lineType"));
				dxf.writeLayer(*dw, DL_LayerData(toDxf(value(e, "name").c_str()), same(value(e, "frozen"), "True") ? 1 : 0, !visible),
					DL_Attributes("", color, -1, special(lineType) ? "CONTINUOUS" : lineType, 1.0));
			}
			dw->tableEnd();

			dw->tableStyle(1);
			dxf.writeStyle(*dw, DL_StyleData("Standard", 0, 0.0, 1.0, 0.0, 0, 2.5, "txt", ""));
			dw->tableEnd();
			dxf.writeView(*dw);
			dxf.writeUcs(*dw);
			dw->tableAppid(1);
			dxf.writeAppid(*dw, "ACAD");
			dw->tableEnd();
			dxf.writeDimStyle(*dw, 2.5, 1.25, 0.625, 0.625, 2.5);
			std::vector<XMLElement*> blocks = children(root, "blocks", "block");
			dxf.writeBlockRecord(*dw);
			for (XMLElement* e : blocks)
				dxf.writeBlockRecord(*dw, toDxf(value(e, "name").c_str()));
			dw->tableEnd();
			dw->sectionEnd();

			dw->sectionBlocks();
			for (const char* name : {"*Model_Space", "*Paper_Space", "*Paper_Space0"})
			{
				dxf.writeBlock(*dw, DL_BlockData(name, 0, 0.0, 0.0, 0.0));
				dxf.writeEndBlock(*dw, name);
			}
			for (XMLElement* e : blocks)
			{
				std::string name = toDxf(value(e, "name").c_str());
				XMLElement* base = e->FirstChildElement("basePoint");
				dxf.writeBlock(*dw, DL_BlockData(name, atoi(value(e, "flags").c_str()), x(base), y(base), 0.0));
				writeEntities(*dw, e, "0");
				dxf.writeEndBlock(*dw, name);
			}
			dw->sectionEnd();

			dw->sectionEntities();
			for (XMLElement* e : layers)
				writeEntities(*dw, e, toDxf(value(e, "name").c_str()));
			dw->sectionEnd();

			dxf.writeObjects(*dw);
			dxf.writeObjectsEnd(*dw);
			dw->dxfEOF();
			dw->close();
			delete dw;
			return true;
		}

	private:
		XMLElement* root;
		DL_Dxf dxf;
		std::vector<std::string> lineTypes;

		static XMLElement* first(XMLElement* parent, const char* list)
		{
			XMLElement* e = parent ? parent->FirstChildElement(list) : nullptr;
			return e ? e->FirstChildElement() : nullptr;
		}

		static std::vector<XMLElement*> children(XMLElement* parent, const char* list, const char* name)
		{
			std::vector<XMLElement*> result;
			for (XMLElement* e = first(parent, list); e; e = e->NextSiblingElement())
				if (!name || e->Name() == std::string(name))
					result.push_back(e);
			return result;
		}

		static std::string value(XMLElement* parent, const char* name)
		{
			XMLElement* e = parent ? parent->FirstChildElement(name) : nullptr;
			return e && e->GetText() ? e->GetText() : "";
		}

		static double number(XMLElement* parent, const char* name, double fallback = 0.0)
		{
			return real(value(parent, name).c_str(), fallback);
		}

		static double x(XMLElement* point)
		{
			return point ? real(point->Attribute("x")) : 0.0;
		}

		static double y(XMLElement* point)
		{
			return point ? real(point->Attribute("y")) : 0.0;
		}

		static bool special(const std::string& dxfName)
		{
			return dxfName == "BYLAYER" || dxfName == "BYBLOCK";
		}

		/// The DXF name for the program's line type name, as Entity.LoadDataFromStream reads it:
		/// a known name, else ByBlock, else ByLayer.
		std::string dxfLineType(const std::string& name)
		{
			if (name == "Solid")
				return "CONTINUOUS";
			if (std::find(lineTypes.begin(), lineTypes.end(), name) != lineTypes.end() && !same(name, "BYLAYER")
				&& !same(name, "BYBLOCK"))
				return toDxf(name.c_str());
			return same(name, "ByBlock") ? "BYBLOCK" : "BYLAYER";
		}

		void writeEntities(DL_WriterA& dw, XMLElement* parent, const std::string& layer)
		{
			for (XMLElement* e : children(parent, "entities", nullptr))
			{
				DL_Attributes attributes(layer, atoi(value(e, "color").c_str()), -1, dxfLineType(value(e, "lineType")), 1.0);
				std::string kind = e->Name();
				XMLElement* p = e->FirstChildElement("point");
				if (kind == "EntityLine")
				{
					XMLElement* end = e->FirstChildElement("endPoint");
					dxf.writeLine(dw, DL_LineData(x(p), y(p), 0.0, x(end), y(end), 0.0), attributes);
				}
				else if (kind == "EntityCircle")
					dxf.writeCircle(dw, DL_CircleData(x(p), y(p), 0.0, number(e, "radius")), attributes);
				else if (kind == "EntityArc")
					dxf.writeArc(dw, DL_ArcData(x(p), y(p), 0.0, number(e, "radius"), number(e, "startAngle"),
						std::fmod(number(e, "endAngle"), 360.0)), attributes);
				else if (kind == "EntityEllipse")
				{
					// DXF keeps the major axis relative and minor over major (at most 1) as ratio.
					XMLElement* end = e->FirstChildElement("endPoint");
					double mx = x(end) - x(p), my = y(end) - y(p), ratio = number(e, "ratio", 1.0);
					if (ratio > 0.0 && ratio < 1.0)
					{
						double swap = mx;
						mx = -my / ratio;
						my = swap / ratio;
					}
					else if (ratio >= 1.0)
						ratio = 1.0 / ratio;
					if (ratio > 0.0)
						dxf.writeEllipse(dw, DL_EllipseData(x(p), y(p), 0.0, mx, my, 0.0, ratio, 0.0, 2.0 * PI), attributes);
				}
				else if (kind == "EntityPolyLine")
				{
					std::vector<XMLElement*> points = children(e, "points", "point");
					dxf.writePolyline(dw, DL_PolylineData((int)points.size(), 0, 0, same(value(e, "closed"), "True") ? 1 : 0),
						attributes);
					for (XMLElement* q : points)
						dxf.writeVertex(dw, DL_VertexData(x(q), y(q), 0.0, 0.0));
					dxf.writePolylineEnd(dw);
				}
				else if (kind == "EntityText")
				{
					// Text of more than one line is MTEXT, placed at the text's anchor.
					int justification = atoi(value(e, "justification").c_str());
					XMLElement* second = e->FirstChildElement("secondPoint");
					double widthFactor = number(e, "widthFactor"), angle = number(e, "rotationAngle") * PI / 180.0;
					double ax = justification ? x(second) : x(p), ay = justification ? y(second) : y(p);
					std::string text = toDxf(value(e, "text").c_str());
					text.erase(std::remove(text.begin(), text.end(), '\r'), text.end());
					if (text.find('\n') == std::string::npos)
						dxf.writeText(dw, DL_TextData(x(p), y(p), 0.0, ax, ay, 0.0, number(e, "height"),
							widthFactor > 0.0 ? widthFactor : 1.0, atoi(value(e, "generationFlag").c_str()), justification % 256,
							justification / 256, text, "Standard", angle), attributes);
					else
					{
						for (size_t i; (i = text.find('\n')) != std::string::npos; )
							text.replace(i, 1, "\\P");
						int vertical = justification / 256, horizontal = justification % 256;
						int row = justification == 4 || vertical == 2 ? 1 : vertical == 3 ? 0 : 2;
						dxf.writeMText(dw, DL_MTextData(ax, ay, 0.0, std::cos(angle), std::sin(angle), 0.0, number(e, "height"), 0.0,
							row * 3 + (horizontal <= 2 ? horizontal : 1) + 1, 1, 1, 1.0, text, "Standard", angle), attributes);
					}
				}
				else if (kind == "EntityInsert")
				{
					double sx = number(e, "scaleX"), sy = number(e, "scaleY");
					dxf.writeInsert(dw, DL_InsertData(toDxf(value(e, "blockName").c_str()), x(p), y(p), 0.0, sx ? sx : 1.0,
						sy ? sy : 1.0, 1.0, number(e, "rotationAngle"), 1, 1, 0.0, 0.0), attributes);
				}
				else if (kind == "EntityDimension")
				{
					// Horizontal or vertical, as EntityDimension tells them; the text sits in the
					// middle of the dimension line. dxflib writes this angle from radians.
					XMLElement* second = e->FirstChildElement("secondPoint");
					XMLElement* line = e->FirstChildElement("linePoint");
					bool vertical = x(line) != x(second) && y(line) == y(second);
					double mx = vertical ? x(line) : (x(line) + x(p)) / 2.0, my = vertical ? (y(line) + y(p)) / 2.0 : y(line);
					dxf.writeDimLinear(dw, DL_DimensionData(x(line), y(line), 0.0, mx, my, 0.0, 0, 5, 1, 1.0,
						toDxf(value(e, "text").c_str()), "Standard", 0.0, 1.0, 1.0),
						DL_DimLinearData(x(p), y(p), 0.0, x(second), y(second), 0.0, vertical ? PI / 2.0 : 0.0, 0.0), attributes);
				}
			}
		}
	};
}

extern "C" int ConvertDxfToXml(const char* dxfFileName, const char* xmlFileName, void* hWndProgress)
{
	(void)hWndProgress;
	CLocale locale;
	DxfReader reader;
	DL_Dxf dxf;
	if (!dxf.in(path(dxfFileName), &reader) || !reader.isDxf)
		return 0;
	return reader.write(path(xmlFileName)) ? 1 : 0;
}

extern "C" int ConvertXmlToDxf(const char* xmlFileName, const char* dxfFileName, void* hWndProgress)
{
	(void)hWndProgress;
	CLocale locale;
	XMLDocument doc;
	if (doc.LoadFile(path(xmlFileName).c_str()) != tinyxml2::XML_SUCCESS || !doc.RootElement()
		|| std::string(doc.RootElement()->Name()) != "DXFEditorDrawing")
		return 0;
	return DxfWriter(doc.RootElement()).write(path(dxfFileName)) ? 1 : 0;
}
