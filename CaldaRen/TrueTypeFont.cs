/*
 * Builds in-memory glyph tables from AutoCAD SHX shape files or installed TrueType fonts, and
 * turns a text string into 2D line segments drawn in one of those fonts. SHX files are read into a
 * flat array of shorts, one tagged record per shape, and MakeShapeArc runs each record's pen
 * commands to produce polylines. TrueType glyphs come from GDI as contours whose points are
 * flagged on-curve or off-curve. Each finished table is appended to m_aryDefaultFonts under a name
 * and style key, and RegistFont must run before any text lookup because it sets the active index
 * that TTChar2CGmPoint reads. For each character, GetTextOutLine gets scaled points from
 * TTChar2CGmPoint, LoadText places them with height, width factor and rotation and moves the
 * origin on, and consecutive points are paired into segments that are finally shifted for
 * alignment.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ArtMessageBox;
using CydeDor;

using c_DSTR=System.String;
using c_CHAR=System.Char;
using c_PTR=System.IntPtr;
using t_WinDWORD=System.UInt32;
using t_WinUINT=System.UInt32;
using t_WinINT=System.Int32;
using t_WinBOOL=System.Boolean;

namespace CaldaRen
{
	/// <summary>
	/// TrueTypeFont를 SHP 폰트 파일로 변환하는 Class
	/// </summary>
	public static class TrueTypeFont
	{
		#region [ Constants ]

		/// <summary>
		/// Sentinel written at the start of each shape record in the SHX short stream. The record
		/// layout is two zero shorts, this marker, the shape code, the definition byte count, the
		/// name length, the name characters and then the definition bytes. The bytes are widened
		/// from 0..255, so this value can only appear inside a record header.
		/// </summary>
		public const short SHP_CHAR_MARKER = 31337;
		public const double SHX_ARC_STEP = 10d;
		/// <summary>
		/// Used as the H value stored for every SHX glyph, and as the vertex capacity of the
		/// per-glyph buffer used when reading TrueType outlines.
		/// </summary>
		public const int SHP_BASE_SIZE = 1000;

		#endregion

		#region |  Win32  |

		#region  <<  SelectObject  >>

		// gdi32 through its stand-in (stubs/Gdi32), which draws the outlines itself under Mono.
		static c_PTR SelectObject( c_PTR p0, c_PTR p1 ) { return Gdi32.SelectObject( p0, p1 ); }

		#endregion

		#region  <<  GetFontUnicodeRanges  >>

		/// <summary>
		/// Called twice per font in ShtToShp: first with a zero buffer to get the size of the
		/// GLYPHSET, then with an allocated buffer of that size to fill it.
		/// </summary>
		static t_WinDWORD GetFontUnicodeRanges( c_PTR p0, c_PTR p1 ) { return Gdi32.GetFontUnicodeRanges( p0, p1 ); }

		#endregion

		#region  <<  GetGlyphOutline  >>

		/// <summary>
		/// With a zero size and a zero buffer this returns the byte count the outline needs, and it
		/// returns uint.MaxValue (GDI_ERROR) on failure. Format 0 asks for metrics only and format
		/// 2 asks for the native outline.
		/// </summary>
		static t_WinDWORD GetGlyphOutline( c_PTR p0
		                                        , t_WinUINT p1
		                                        , t_WinUINT p2
		                                        , [OutAttribute] out Win32.GLYPHMETRICS p3
		                                        , t_WinDWORD p4
		                                        , c_PTR p5
		                                        , ref Win32.MAT2 p6
		                                        ) { return Gdi32.GetGlyphOutline( p0, p1, p2, out p3, p4, p5, ref p6 ); }

		#endregion

		#endregion

		#region [ Variables ]

		/// <summary>
		/// Every loaded font, keyed by (name, style) and holding that font's glyph table. The shown
		/// code only appends entries and never removes them. Lookups compare names without regard
		/// to case, and m_iFontIdx is an index into this list.
		/// </summary>
		static List<
		           KeyValuePair<
		                KeyValuePair<
		                     c_DSTR,
		                     FontStyle
		                     >,
		                Win32.VCF_CHAR[]>
		           > m_aryDefaultFonts
		             = new List<
		                    KeyValuePair<
		                         KeyValuePair<
		                              c_DSTR,
		                              FontStyle
		                              >,
		                         Win32.VCF_CHAR[]>
		                    >();

		/// <summary>
		/// Name under which the active font was found. After a fallback this is the substitute's
		/// name, not the one requested. It is reset to empty when RegistFont fails.
		/// </summary>
		static c_DSTR m_strActiveFontName = string.Empty          ;
		/// <summary>
		/// Index of the active font in m_aryDefaultFonts, or -1 when none is active. GetTextOutLine
		/// and TTChar2CGmPoint index the list with it directly, so it must be valid before they
		/// run.
		/// </summary>
		static int    m_iFontIdx = -1;
		static FontStyle m_fntstActiveFontStyle = FontStyle.Regular;

		#endregion

		#region [ Properties ]

		public static
		       c_DSTR
		       ActiveFontName
		{
			get{ return m_strActiveFontName; }
		}

		static
		    t_WinINT
		    ActiveFontIdx()
		{
			// Only RegistFont changes this value.
			return m_iFontIdx;
		}

		static
		       List<
		            KeyValuePair<
		                 KeyValuePair<
		                      c_DSTR,
		                      FontStyle
		                      >,
		                 Win32.VCF_CHAR[]>
		            >
		       DefaultFonts()
		{
			// Returns the shared list itself, not a copy, so anything added through it goes into
			// the same table that lookups search.
			return m_aryDefaultFonts;
		}

		#endregion

		#region [ Methods ]

		/// <summary>
		/// 폰트 파일 로드하는 메소드.
		/// </summary>
		/// <param name="fontFname">폰트 파일명</param>
		static void RegistFont( c_DSTR fontFname
		                      , FontStyle fontStyle
		                      , ref c_DSTR subst
		                      )
		{
			// Makes sure the font is in the table, then activates it. The extension alone picks
			// the loader: ".SHX" in any case goes to the shape-file parser, and any other string
			// is treated as an installed TrueType family name.
			c_DSTR strExt = Path.GetExtension( fontFname );

			if ( strExt.ToUpperInvariant() == ".SHX" )
			{
				try
				{
					// FileNotFoundException (no such file in the shape folder) reaches
					// GetTextOutLine unchanged.
					ShxToShp( fontFname, fontStyle );
				}
				catch( FileNotFoundException )
				{
					throw;
				}
			}
			else
			{
				try{
					// ShtToShp sets subst only when it had to fall back to another family.
					ShtToShp( fontFname
					          , fontStyle
					          , ref subst
					          );
				}
				catch( FileNotFoundException )
				{
					throw;
				}

				// The fallback table is stored under the substitute's name, so the lookup must use
				// it. subst is not cleared here, so a non-empty value passed in by the caller also
				// redirects the lookup.
				if ( subst.Length > 0 )
					fontFname = subst;
			}

			// -1 here means the loader returned without storing a table, for example on an
			// unrecognised SHX signature, a bigfont, a read error or a file with no shapes.
			int iPos = GetFontIndex( fontFname, fontStyle );

			if ( iPos != -1 )
			{
				m_iFontIdx    = iPos;
				m_strActiveFontName = fontFname;
				m_fntstActiveFontStyle = fontStyle;
			}
			else
			{
				// Clears the active state before throwing, so no earlier font stays active after a
				// failed call.
				m_iFontIdx      = -1;
				m_strActiveFontName   = string.Empty;
				m_fntstActiveFontStyle = FontStyle.Regular;

				throw new InvalidOperationException(
					string.Format( "Cann't regist font. Font Name: '{0}' Font Style: '{1}'!!"
					               , fontFname
					               , fontStyle.ToString()
					               )
					                  );
			}
		}

		/// <summary>
		/// 주어진 폰트의 문자 테이블을 구하는 메소드. 등록되어 있지 않으면 TrueType 폰트로 등록한다.
		/// </summary>
		/// <param name="fontName">폰트 이름</param>
		static
		       Win32.VCF_CHAR[]
		       GetFontChars( c_DSTR fontName
		                   , FontStyle fontStyle
		                   )
		{
			// Unlike RegistFont, this leaves the active font alone and returns an empty array
			// instead of throwing when nothing could be loaded. Only the TrueType loader is tried
			// here.
			if ( fontName == null )
				throw new ArgumentNullException( "fontName" );

			int iPos = GetFontIndex( fontName, fontStyle );

			if ( iPos == -1 )
			{
				c_DSTR subst = string.Empty;

				ShtToShp( fontName, fontStyle, ref subst );

				if ( subst.Length > 0 )
					fontName = subst;

				// A second lookup is needed because the load may have stored the table under a
				// substitute name.
				iPos = GetFontIndex( fontName, fontStyle );

				if ( iPos == -1 )
					return new Win32.VCF_CHAR[0];
			}

			// Returns the stored array itself, so changes made by the caller alter the shared
			// table.
			return DefaultFonts()[iPos].Value;
		}

		/// <summary>
		/// defaultFonts 테이블에서 주어진 폰트명을 가진 폰트의 Index를 구하는 메소드.
		/// </summary>
		/// <param name="fontName">폰트 이름</param>
		/// <ReturnValue name="m_aryDefaultFonts">폰트가 없을 경우 -1을 반환한다</ReturnValue>
		static
		    t_WinINT
		    GetFontIndex( c_DSTR fontName
		                , FontStyle fontStyle
		                )
		{
			if ( fontName == null )
				throw new ArgumentNullException( "fontName" );

			// Linear search that returns the first entry whose name matches without regard to case
			// and whose style matches exactly. For example, "arial" and "Arial" with the same
			// style find the same entry.
			int iPos = m_aryDefaultFonts.FindIndex(
					delegate( KeyValuePair<KeyValuePair<c_DSTR, FontStyle>
					                     , Win32.VCF_CHAR[]
					          > p )
					{
						return ( p.Key.Key.ToUpperInvariant() == fontName.ToUpperInvariant()
						         && p.Key.Value == fontStyle
						       );
					}
			                                      );

			return iPos;
		}

		/// <summary>
		/// defaultFonts 테이블에 주어진 폰트명을 가진 폰트가 있는지 검사하는 메소드.
		/// </summary>
		/// <param name="fontName">폰트 이름</param>
		static
		       t_WinBOOL
		       CheckFontName( c_DSTR fontName
		                    , FontStyle fontStyle
		                    )
		{
			if ( fontName == null )
				throw new ArgumentNullException( "fontName" );

			// Same match rule as GetFontIndex but returns only whether a match exists. Both
			// loaders call it first so the same font and style are never stored twice.
			var bRet = DefaultFonts().Exists(
				delegate( KeyValuePair<KeyValuePair<string, FontStyle>
				                     , Win32.VCF_CHAR[]
				          > pair )
				{
					return ( pair.Key.Key.ToUpperInvariant() == fontName.ToUpperInvariant()
					         && pair.Key.Value == fontStyle
					       );
				}
			                              );

			return bRet;
		}

		/// <summary>
		/// Parses an SHX file of type shapes, unifont or bigfont into a flat short stream, turns
		/// every shape into polylines with MakeShapeArc, and stores the result when the type is not
		/// bigfont. Read errors and unrecognised signatures make it return without storing
		/// anything.
		/// </summary>
		static void ShxToShp( c_DSTR fontName, FontStyle fntstFontStyle )
		{
			if ( fontName == null )
				throw new ArgumentNullException( "fontName" );

			// Already loaded: nothing to do.
			if ( CheckFontName( fontName, fntstFontStyle ) == true )
				return;

			// The file is looked up in a folder built from the executable's directory plus a
			// decoded resource string and the given name, not relative to the current directory.
			c_DSTR strDir = Path.GetDirectoryName( Application.ExecutablePath );
			c_DSTR strPath = strDir + ResourceStringDecoder.DecodeString( -17852185 ) + fontName;

			if ( !File.Exists( strPath ) )
				throw new FileNotFoundException( string.Format( ResourceStringDecoder.DecodeString( -17852175 ), strPath ) );

			//
			// Data를 Binary로 읽어들임!!!
			//
			const int SHX_HEADER_LEN = 25;
			int iPos = 0;
			int i = 0;
			int j = 0;
			int shpcode_cnt = 0, shpcode_max = 0;
			int fileSize;
			int bi_cnt;
			short[] format_ary;
			byte[] fbuf;
			byte[] cbuf = new byte[128];

			ushort FCount = 0;
			ushort iCount = 0;
			ushort iCode = 0;
			ushort iLen = 0;
			ushort bi_num = 0;

			uint bi_pos, bi_off;

			ShxType shxType = ShxType.Unknown;
			SHX_CODE[] shpCode_ary;
			List<BIG_HASH> bighash_ary = new List<BIG_HASH>();
			BIG_HASH t1;

			FileInfo fin = new FileInfo( strPath );
			// Sizing slack for the short stream. For a 10,000-byte file, fileSize is 12,048 and
			// format_ary holds 14,352 shorts. That leaves room for the six header shorts each
			// record adds on top of its own bytes.
			fileSize = (int)fin.Length + 0x800;
			format_ary = new short[(fileSize + 0x900)];
			// The whole file is read at once, and the BinaryReader works over a read-only
			// MemoryStream of those bytes.
			fbuf = File.ReadAllBytes( strPath );

			MemoryStream ms = new MemoryStream( fbuf, /* writable */ false );
			BinaryReader br = new BinaryReader( ms );

			shxType = ShxType.Unknown;

			{
				byte[] ChkSig;
				// Only chosen characters of the 25-byte signature are checked: 'A', "CAD", "86"
				// and the first three letters of the type word. A file shorter than 14 bytes makes
				// these index checks throw IndexOutOfRangeException.
				ChkSig = br.ReadBytes( SHX_HEADER_LEN );

				// "AutoCAD-86 shapes 1.0", "AutoCAD-86 unifont 1.0", "AutoCAD-86 bigfont 1.0"
				if ( ( ChkSig[0] == 'A' ) && //
				    ( ( ChkSig[4] == 'C' ) && //
				    ( ChkSig[5] == 'A' ) && //
				    ( ChkSig[6] == 'D' ) && //
				    ( ChkSig[8] == '8' ) && //
				    ( ChkSig[9] == '6' ) )
				   )
				{
					if ( ( ChkSig[11] == 's' ) && //
					    ( ChkSig[12] == 'h' ) && //
					    ( ChkSig[13] == 'a' ) )
					{
						shxType = ShxType.Shapes;
					}
					else
						if ( ( ChkSig[11] == 'u' ) && //
						    ( ChkSig[12] == 'n' ) && //
						    ( ChkSig[13] == 'i' ) )
						{
							shxType = ShxType.UniFont;
						}
						else
							if ( ( ChkSig[11] == 'b' ) &&
							    ( ChkSig[12] == 'i' ) &&
							    ( ChkSig[13] == 'g' ) )
							{
								shxType = ShxType.BigFont;
							}
				}
			}

			// Signature 체크 실패!!!
			if ( shxType == ShxType.Unknown )
				return;
			// Holds the definition bytes of the record being read.
			byte[] _rtn;

			// Shapes layout: three bytes after the header are skipped, then a shape count, then an
			// index of (code, length) pairs. The definitions follow in the same order as the
			// index.
			if ( shxType == ShxType.Shapes )
			{
				br.ReadBytes( 3 );

				FCount = br.ReadUInt16();

				shpCode_ary = new SHX_CODE[FCount];

				for ( i = 0; i < FCount; i++ )
				{
					iCode = br.ReadUInt16();
					shpCode_ary[i].Code = iCode;
					iLen = br.ReadUInt16();
					shpCode_ary[i].Len = iLen;
				}

				iCount = 0;
				iPos  = 0;

				// Each definition starts with a zero-terminated name, and the name's bytes,
				// terminator included, count against the definition length.
				while ( iCount < FCount )
				{
					iCode = shpCode_ary[iCount].Code;
					iLen = shpCode_ary[iCount].Len;

					// Reads the name one byte at a time, using up iLen for each byte. For example,
					// with a length of 10 and the name "AB" plus its zero, i stops at 2 and iLen
					// at 7, so 7 definition bytes follow. If the length runs out, or 120 bytes go
					// by without a zero, i becomes 120 and the load is abandoned.
					for ( i = 0; i < 120; i++ )
					{
						cbuf[i] = br.ReadByte();

						if ( iLen > 0 )
							iLen--;
						else
						{
							i = 120; // Read Error!!!
							break;
						}

						if ( cbuf[i] == 0 )
							break;
					}

					// Abandoning here stores nothing, even for shapes that were already parsed.
					if ( i >= 120 )
					{
						// Read Error!!!!
						br.Close();
						return;
					}

					// Name length without the terminator.
					bi_cnt = i;

					_rtn = br.ReadBytes( iLen );

					// A short read from a truncated file, or a record that would not fit in
					// format_ary, ends parsing. The records copied so far are kept.
					if ( _rtn.Length < iLen || iPos + 6 + bi_cnt + iLen > format_ary.Length )
						break;

					format_ary[iPos++] = 0;
					format_ary[iPos++] = 0;

					format_ary[iPos++] = SHP_CHAR_MARKER;
					format_ary[iPos++] = (short)iCode;
					// This is the count of definition bytes left after the name, which
					// MakeShapeArc uses as its command budget.
					format_ary[iPos++] = (short)iLen;
					format_ary[iPos++] = (short)bi_cnt;

					for ( i = 0; i < bi_cnt; i++ )
						format_ary[iPos++] = cbuf[i];

					for ( i = 0; i < iLen; i++ )
						format_ary[iPos++] = _rtn[i];

					shpcode_cnt++;
					iCount++;

					// Stops once the stream has grown past the file size plus slack.
					if ( iPos >= fileSize )
						break;
				}
			}
			else
				if ( shxType == ShxType.UniFont )
				{
					// Unifont layout: a count follows the 25-byte header directly, and each record
					// carries its own code and length in front of the same name-plus-bytes body.
					FCount = br.ReadUInt16();

					iCount = 0;
					iPos = 0;

					while ( iCount < FCount )
					{
						iCode = br.ReadUInt16();
						iLen = br.ReadUInt16();

						for ( i = 0; i < 120; i++ )
						{
							cbuf[i] = br.ReadByte();

							if ( iLen > 0 )
								iLen--;
							else
							{
								i = 120; // Read Error!!!
								break;
							}

							if ( cbuf[i] == 0 )
								break;
						}

						if ( i >= 120 )
						{
							br.Close();
							return;
						}

						bi_cnt = i;

						_rtn = br.ReadBytes( iLen );

						if ( _rtn.Length < iLen || iPos + 6 + bi_cnt + iLen > format_ary.Length )
							break;

						format_ary[iPos++] = 0;
						format_ary[iPos++] = 0;

						format_ary[iPos++] = SHP_CHAR_MARKER;
						format_ary[iPos++] = (short)iCode;
						format_ary[iPos++] = (short)iLen;
						format_ary[iPos++] = (short)bi_cnt;

						for ( i = 0; i < bi_cnt; i++ )
							format_ary[iPos++] = cbuf[i];

						for ( i = 0; i < iLen; i++ )
							format_ary[iPos++] = _rtn[i];

						shpcode_cnt++;
						iCount++;

						if ( iPos >= fileSize )
							break;
					}
				}
				else
					if ( shxType == ShxType.BigFont )
					{
						// Bigfont layout: two header words are read past, then the count of 4-byte
						// range entries, and those entries are skipped.
						bi_num = br.ReadUInt16();

						br.ReadUInt16();

						bi_num = br.ReadUInt16();

						br.ReadBytes( 4 * bi_num );

						// The first index entry's offset is taken as the end of the index table
						// (bi_off).
						t1 = new BIG_HASH();

						t1.Code = br.ReadUInt16();
						t1.Len = br.ReadUInt16();
						t1.Offset = br.ReadUInt32();
						bighash_ary.Add( t1 );

						bi_off = t1.Offset;
						// bi_pos is the file position just after the entry read so far: 25 header
						// bytes plus three words (31), plus 4 bytes per range entry, plus 8 for
						// the first entry. For example, with 2 ranges, bi_pos starts at 47.
						bi_pos = (uint)( 31 + bi_num * 4 + 8 );

						FCount = 0;

						// Reads 8-byte index entries until bi_pos lands exactly on bi_off;
						// overshooting it is a read error. j moves on only when an entry's offset
						// is beyond bi_off, so entries at or before it are overwritten by the next
						// read. FCount ends up as the number of entries kept.
						for ( i = 1, j = 1; i < 65536; i++ )
						{
							t1 = new BIG_HASH();

							t1.Code = br.ReadUInt16();
							t1.Len = br.ReadUInt16();
							t1.Offset = br.ReadUInt32();

							if ( j < bighash_ary.Count )
								bighash_ary[j] = t1;
							else
								bighash_ary.Add( t1 );

							bi_pos += 8;

							if ( bighash_ary[j].Offset > bi_off )
								j++;

							if ( bi_pos >= bi_off )
							{
								if ( bi_pos == bi_off )
								{
									FCount = (ushort)j;
									break;
								}

								// Read Error!!!
								br.Close();
								return;
							}
						}

						// Sorts by code, so the records are written to the stream in ascending
						// code order.
						bighash_ary.Sort( bighash_Compare );

						iCount = 0;
						iPos = 0;

						for ( j = 0; j < FCount; j++ )
						{
							// Each kept entry is read by seeking to its own offset. The body has
							// the same name-plus-bytes layout as the other types.
							if ( bighash_ary[j].Offset >= bi_off )
							{
								br.BaseStream.Seek( bighash_ary[j].Offset, SeekOrigin.Begin );

								iCode = bighash_ary[j].Code;
								iLen = bighash_ary[j].Len;

								for ( i = 0; i < 120; i++ )
								{
									cbuf[i] = br.ReadByte();

									if ( iLen > 0 )
										iLen--;
									else
									{
										i = 120; // Read Error!!!
										break;
									}

									if ( cbuf[i] == 0 )
										break;
								}

								if ( i >= 120 )
								{
									// Read Error!!!!
									br.Close();
									return;
								}

								bi_cnt = i;

								_rtn = br.ReadBytes( iLen );

								if ( _rtn.Length < iLen || iPos + 6 + bi_cnt + iLen > format_ary.Length )
									break;

								format_ary[iPos++] = 0;
								format_ary[iPos++] = 0;

								format_ary[iPos++] = SHP_CHAR_MARKER;
								format_ary[iPos++] = (short)iCode;
								format_ary[iPos++] = (short)iLen;
								format_ary[iPos++] = (short)bi_cnt;

								for ( i = 0; i < bi_cnt; i++ )
									format_ary[iPos++] = cbuf[i];

								for ( i = 0; i < iLen; i++ )
									format_ary[iPos++] = _rtn[i];

								shpcode_cnt++;
								iCount++;

								if ( iPos >= fileSize )
									break;
							}
						}
					}

			// Number of shorts filled, which MakeShapeArc uses as the end of the stream.
			shpcode_max = iPos;

			br.Close();

			// Alloc cShxChar data
			if ( shpcode_cnt <= 0 )
				return;

			CShxChar[] shxCh;

			// Slot 0 holds the default box shape and slots from 1 onward hold parsed shapes. The 8
			// extra slots are spare capacity.
			shxCh = new CShxChar[( shpcode_cnt + 8 )];

			for ( i = 0; i < shxCh.Length; i++ )
				shxCh[i] = new CShxChar();

			// Parse & Make Shapes
			var cGpt = new CPOINT[4096];
			// Point counts per polyline; cGpt holds the points themselves.
			var cGpts = new ushort[1024];
			double vscale = 1.0;

			// set default null shape
			cGpt[0] = new CPOINT();
			// The default shape is a closed box 0.8 wide and 1 tall, drawn as (0,0), (0,1),
			// (0.8,1), (0.8,0) and back to (0,0): five points in one polyline. MakeShp scales it
			// to 800 by 1000.
			cGpt[0].x = cGpt[0].y = 0;

			cGpt[1] = new CPOINT();
			cGpt[1].x = 0.0;
			cGpt[1].y = 1.0;

			cGpt[2] = new CPOINT();
			cGpt[2].x = 0.8;
			cGpt[2].y = 1.0;

			cGpt[3] = new CPOINT();
			cGpt[3].x = 0.8;
			cGpt[3].y = 0.0;

			cGpt[4] = cGpt[0];
			int pi = 5;
			cGpts[0] = 5;

			int pj = 1;

			MakeShp( 0, ref shxCh, ref cGpt, pi, pj, ref cGpts );
			shxCh[0].Width = 900; // FIX Width to 900(0.90)

			// Parsed shapes start after the default shape in slot 0.
			int idx = 1;
			int iShape;
			char chCode;
			double x, y, width, lscale;
			bool pendown, penline;
			char[] nameBuf = new char[128];
			int subcnt;
			double[] stackX = new double[5];
			double[] stackY = new double[5];
			string strNewName;

			i = 0;
			// Scans the stream short by short for record markers. Each marker found is handed to
			// MakeShapeArc, which reports how far it consumed.
			while ( i < shpcode_max )
			{
				iShape = format_ary[i++];

				if ( iShape == SHP_CHAR_MARKER )
				{
					// The post-decrement leaves i on the marker, so MakeShapeArc, which looks for
					// a marker followed by the code, finds this record first.
					chCode = (char)format_ary[i--];

					x = 0;
					y = 0;
					width = 0;

					pendown = true;
					penline = true;

					// The code-0 header record sets vscale to one over the font height, and each
					// later shape starts from that scale. For example, a height of 9 makes a
					// vector of length 9 one unit long; shapes before the header use 1.0.
					lscale = vscale;
					subcnt = 0;

					pi = pj = 0;

					// Fresh buffers for each shape, because the point counts accumulate with +=
					// and must start at zero.
					cGpt = new CPOINT[4096];
					cGpts = new ushort[1024];

					if ( MakeShapeArc(
					         ref i, chCode,
					         ref vscale,
					         ref lscale,
					         ref pendown,
					         ref penline,
					         ref subcnt,
					         ref stackX,
					         ref stackY,
					         ref x,
					         ref y,
					         ref width,
					         ref format_ary,
					         shpcode_max,
					         ref cGpt, ref pi, ref pj, ref cGpts,
					         ref nameBuf,
					         /* subchar */ false
					     )
					   )
					{
						// Shapes with fewer than two points are dropped, except the space, which
						// is kept with no geometry so that its advance width survives.
						if ( pi >= 2 || chCode == ' ' )
						{
							shxCh[idx].Code = chCode;
							MakeShp( idx, ref shxCh, ref cGpt, pi, pj, ref cGpts );
							// The advance is the final pen x in unit-height terms, stored in
							// thousandths and rounded. For example, x = 0.8 gives 800.
							shxCh[idx].Width = (short)( ( width * 1000.0 ) + 0.5 );

							// Name characters are copied up to the first zero character.
							if ( nameBuf[0] != 0 )
							{
								strNewName = string.Empty;

								foreach ( char ch in nameBuf )
								{
									if ( ch == 0 )
										break;
									strNewName += ch.ToString();
								}

								shxCh[idx].SetName( strNewName );
							}

							idx++;
						}
					}
				} // end if
			} // end of while

			{
				// Number of filled slots, counting the default shape in slot 0.
				ushort t_height = (ushort)idx;

				CShxChar t_sxch;
				uint gl_cnt, k;
				short t_x, t_y;
				ushort pl_ptcnt, pl_ptot, pl_jdx;
				double vs_font;
				bool fg_fnt;
				uint[] nk_ary;
				int _j;
				Win32.VCF_CHAR[] cGyphs;

				// Only non-bigfont tables are stored, so for a bigfont GetFontIndex finds nothing
				// afterwards and RegistFont throws.
				if ( shxType != ShxType.BigFont )
				{
					// Height = 1000
					vs_font = 1000.0;
					fg_fnt = false;
					// fg_fnt is false, so only the first pass runs, over all t_height slots.
					nk_ary = new uint[2] { t_height, 0 };
					cGyphs = new Win32.VCF_CHAR[t_height];

					for ( _j = 0; _j < 2; _j++ )
					{
						if ( ( _j == 1 ) && ( !fg_fnt ) )
							break;

						gl_cnt = nk_ary[_j];

						for ( i = 0; i < gl_cnt; i++ )
						{
							t_sxch = shxCh[i];
							pj = t_sxch.nPline;

							// Total vertex count of the glyph, summed over its polyline sizes.
							k = 0;
							for ( j = 0; j < pj; j++ )
								k += t_sxch.PolyPnt[j];

							t_x = 0;
							// Rightmost vertex x in thousandths, used as W1. The Ver.Length check
							// bounds the read when the sizes claim more points than were copied.
							for ( j = 0; j < k; j++ )
							{
								if ( ( j < t_sxch.Ver.Length ) && ( t_x < t_sxch.Ver[j].x ) )
									t_x = t_sxch.Ver[j].x;
							}

							// W1 = 폰트의 실행이 시작하는 위치( 기준점 좌표 0을 기준으로 )
							// W2 = 폰트의 실행이 끝나는  위치( 기준점 좌표 0을 기준으로
							// H  = 폰트의 세로길이
							pl_ptot = (ushort)( t_x / 1000.0 * vs_font );
							// With vs_font at 1000, both conversions leave the values unchanged.
							// For example, Width 900 becomes W2 900.
							pl_ptcnt = (ushort)( Math.Abs( (double)t_sxch.Width ) / 1000.0 * vs_font );
							// Every SHX glyph gets H = 1000, so the 'T' height factor in
							// GetTextOutLine is 0.1 for SHX fonts.
							pl_jdx = SHP_BASE_SIZE;

							// Move..
							cGyphs[i].CharCode = t_sxch.Code;
							cGyphs[i].H = pl_jdx;
							cGyphs[i].W1 = pl_ptot;
							cGyphs[i].W2 = pl_ptcnt;
							cGyphs[i].NameLen = 0;
							cGyphs[i].nPL = (byte)pj;
							// Vertex coordinates are kept in thousandths of the font height.
							cGyphs[i].ver = new Win32.VCF_POINT[k];

							for ( j = 0; j < k; j++ )
							{
								if ( j < t_sxch.Ver.Length )
								{
									t_x = (short)( t_sxch.Ver[j].x / 1000.0 * vs_font );
									t_y = (short)( t_sxch.Ver[j].y / 1000.0 * vs_font );

									cGyphs[i].ver[j].x = t_x;
									cGyphs[i].ver[j].y = t_y;
									// Marking every SHX vertex as on-curve makes TTChar2CGmPoint
									// join them with straight lines instead of treating any as
									// curve control points.
									cGyphs[i].ver[j].bFix = 1; // 일단 다 FIX..
								}
							}

							cGyphs[i].plineSizes = new ushort[pj];

							for ( j = 0; j < pj; j++ )
								cGyphs[i].plineSizes[j] = t_sxch.PolyPnt[j];
						} // end of for(i)
					} // end of for(_j)

					// Stored under the name exactly as given, extension included, which is the key
					// RegistFont then looks up.
					DefaultFonts().Add(
						new KeyValuePair<KeyValuePair<c_DSTR, FontStyle>
						                 , Win32.VCF_CHAR[]
						     > (
							new KeyValuePair<c_DSTR, FontStyle>( fontName, fntstFontStyle ),
							cGyphs
							)
						                  );
				}
			}
		}

		/// <summary>
		/// Runs the commands of one shape record and appends its points and polyline sizes to the
		/// shared buffers. It searches format_ary from pos for a marker followed by code; pos -1
		/// means a subshape call that searches from the start and leaves pos unchanged. Pen state,
		/// scale, push stack, position and the output buffers are all ref parameters, so a subshape
		/// draws into its caller's glyph. It returns false when the record is not found or its
		/// header is bad.
		/// </summary>
		static
		       t_WinBOOL
		       MakeShapeArc
		       (
		       ref t_WinINT pos,
		       c_CHAR code,
		       ref double baseScale,
		       ref double vscale,
		       ref t_WinBOOL pendown,
		       ref t_WinBOOL penline,
		       ref t_WinINT subcnt,
		       ref double[] stackX,
		       ref double[] stackY,
		       ref double x,
		       ref double y,
		       ref double width,
		       ref short[] format_ary,
		       int pos_end,
		       ref CPOINT[] cgpt,
		       ref int pos_j,
		       ref int pos_k,
		       ref ushort[] cgpts,
		       ref char[] subchar,
		       t_WinBOOL isSubShape
		       )
		{
			// SHX command bytes 0 to 15. Any byte above 15 is a vector.
			const ushort SHX_CODE_NULL = 0;
			const ushort SHX_CODE_PENDOWN = 1;
			const ushort SHX_CODE_PENUP = 2;
			const ushort SHX_CODE_DIVIDE = 3;
			const ushort SHX_CODE_MULTIPLY = 4;
			const ushort SHX_CODE_GO_PUSH = 5;
			const ushort SHX_CODE_GO_POP = 6;
			const ushort SHX_CODE_GO_SUB = 7;
			const ushort SHX_CODE_XY = 8;
			const ushort SHX_CODE_XY_SEQ = 9;
			const ushort SHX_CODE_OCTARC = 10;
			const ushort SHX_CODE_FRACTARC = 11;
			const ushort SHX_CODE_BULGEARC = 12;
			const ushort SHX_CODE_BULGEARC_SEQ = 13;
			const ushort SHX_CODE_VERTICAL = 14;
			const ushort SHX_CODE_SIZE = 15;

			// X and Y components of the 16 vector directions, in steps of 22.5 degrees
			// counterclockwise from east: 0 is east, 4 north, 8 west and 12 south. Diagonals use 1
			// and odd directions use 0.5, as SHX defines them. For example, direction 2 moves
			// (1,1) per unit of length.
			double[] stat_num1_ary = {
				1,  //  0
				1,  //  1
				1,  //  2
				0.5,  //  3

				0,  //  4
				-0.5,  //  5
				-1,  //  6
				-1,  //  7

				-1,  //  8
				-1,  //  9
				-1,  // 10
				-0.5,  // 11

				0,  // 12
				0.5,  // 13
				1,  // 14
				1  // 15
			};

			double[] stat_num2_ary = {
				0,  //  0
				0.5,  //  1
				1,  //  2
				1,  //  3

				1,  //  4
				1,  //  5
				1,  //  6
				0.5,  //  7

				0,  //  8
				-0.5,  //  9
				-1,  // 10
				-1,  // 11

				-1,  // 12
				-1,  // 13
				-1,  // 14
				-0.5  // 15
			};

			ushort cu;
			int pos_i, cnt, defLen, nameLen, factor, dir, len;
			int radius, flag, off1, off2, radHi, radLo, str_k;
			int subPos;
			char[] subName;
			double sx1, sy, nx, ny;

			// Local copies of the point and polyline counters, written back on return.
			int cur_j = pos_j;
			int cur_k = pos_k;
			t_WinBOOL found = false;

			// A subshape search starts at the beginning of the stream.
			pos_i = ( pos == -1 ) ? 0 : pos;

			while ( pos_i < pos_end )
			{
				cu = (ushort)format_ary[pos_i++];

				// A code matches only right after a marker. Once found stays set, the next shorts
				// are read as this record's header.
				if ( cu == SHP_CHAR_MARKER && pos_i < pos_end )
				{
					cu = (ushort)format_ary[pos_i++];

					if ( cu == code )
						found = true;
				}

				if ( found )
				{
					// A header cut off by the end of the stream fails the call.
					if ( pos_i + 2 > pos_end )
					{
						pos_j = 0;
						pos_k = 0;
						pos = pos_i;
						return false;
					}

					defLen = format_ary[pos_i++];
					nameLen = format_ary[pos_i++];

					// Rejects a negative name length, one of 120 or more, or one that runs past
					// the end of the stream.
					if ( nameLen < 0 || 120 <= nameLen || pos_i + nameLen > pos_end )
					{
						pos_j = 0;
						pos_k = 0;
						pos = pos_i;
						return false;
					}

					if ( nameLen > 0 )
					{
						for ( cnt = 0; cnt < nameLen; cnt++ )
						{
							// Subshape calls pass a null name buffer, so the name is only skipped.
							if ( subchar != null )
								subchar[cnt] = (char)format_ary[pos_i++];
							else
								pos_i++;
						}
					}

					// font header shape: holds the font height
					if ( code == 0 )
					{
						// The first definition byte gives the height; if it is 0 the next byte is
						// used, and if that is 0 too, 100. baseScale becomes 1/height. For
						// example, a byte of 9 gives 1/9. No points are produced for this record.
						cnt = ( pos_i < format_ary.Length ) ? format_ary[pos_i] : 0;

						if ( cnt == 0 )
						{
							pos_i++;
							cnt = ( pos_i < format_ary.Length ) ? format_ary[pos_i] : 0;

							if ( cnt == 0 )
								cnt = 100;
						}

						baseScale = 1.0 / cnt;

						pos_j = 0;
						pos_k = 0;

						// pos is returned one past the byte that was used. The caller's scan then
						// moves on to the next marker.
						if ( pos != -1 )
							pos = pos_i + 1;

						return true;
					}

					nx = x;
					ny = y;
					cnt = 0;

					// Runs until the definition's byte budget is used up. It stops early while
					// there is still room ahead in the stream, for two more points and for one
					// more polyline slot.
					while ( cnt < defLen
					        && pos_i + 6 <= format_ary.Length
					        && cur_j + 2 <= cgpt.Length
					        && cur_k + 1 < cgpts.Length )
					{
						cu = (ushort)format_ary[pos_i++];
						cnt++;

						if ( cu > SHX_CODE_SIZE )
						{
							// vector: length in high nibble, direction in low nibble
							dir = cu & 0x0F;
							len = ( cu & 0xF0 ) >> 4;

							sx1 = len * stat_num1_ary[dir];
							sy = len * stat_num2_ary[dir];

							nx += sx1 * vscale;
							ny += sy * vscale;

							// Pen down: at the start of a stroke (penline set) the current
							// position is stored first as the stroke's start, then the end point
							// is added. Both count toward the current polyline.
							if ( pendown )
							{
								if ( penline )
								{
									cgpt[cur_j].x = x;
									cgpt[cur_j++].y = y;

									cgpts[cur_k] += 1;
									penline = false;
								}

								cgpt[cur_j].x = nx;
								cgpt[cur_j++].y = ny;

								cgpts[cur_k] += 1;
							}
							else
								penline = true;

							x = nx;
							y = ny;
							// width follows the last x, so the glyph's advance is where the pen
							// ends up.
							width = x;
						}
						else
						{
							switch ( cu )
							{
							case SHX_CODE_NULL:
								break;

							case SHX_CODE_PENDOWN:
								pendown = true;
								break;

							case SHX_CODE_PENUP:
								pendown = false;

								// A polyline is closed off only once it has more than one point. A
								// lone point stays open and the next stroke's points are appended
								// to it.
								if ( cgpts[cur_k] > 1 )
								{
									cur_k++;
									cgpts[cur_k] = 0;
								}

								break;

							case SHX_CODE_DIVIDE:
								factor = format_ary[pos_i++];
								cnt++;

								// The scale is divided by the byte that follows. For example, a
								// scale of 1/9 divided by 2 gives 1/18. The change carries over to
								// later commands and subshapes of this glyph.
								vscale = vscale / factor;
								break;

							case SHX_CODE_MULTIPLY:
								factor = format_ary[pos_i++];
								cnt++;

								vscale = vscale * factor;
								break;

							case SHX_CODE_GO_PUSH:
								// Only three positions can be pushed, though the arrays hold five.
								// Extra pushes, and pops with nothing on the stack, are ignored.
								if ( subcnt >= 3 )
									break;

								stackX[subcnt] = x;
								stackY[subcnt] = y;
								subcnt = subcnt + 1;
								break;

							case SHX_CODE_GO_POP:
								if ( subcnt <= 0 )
									break;

								subcnt = subcnt - 1;
								nx = x = stackX[subcnt];
								ny = y = stackY[subcnt];

								// After a pop, the next drawn segment starts a fresh stroke at the
								// popped position.
								penline = true;

								if ( cgpts[cur_k] > 1 )
								{
									cur_k++;
									cgpts[cur_k] = 0;
								}

								break;

							case SHX_CODE_GO_SUB:
								cu = (ushort)format_ary[pos_i++];
								cnt++;
								// The subshape is drawn with the pen down, from the current
								// position and with the current scale. Its points go straight into
								// this glyph's buffers through cur_j and cur_k.
								pendown = true;

								subPos = -1;
								subName = null;
								MakeShapeArc( ref subPos, (char)cu, ref baseScale, ref vscale, ref pendown, ref penline, ref subcnt, ref stackX, ref stackY, ref x, ref y, ref width, ref format_ary, pos_end, ref cgpt, ref cur_j, ref cur_k, ref cgpts, ref subName, true );

								nx = x;
								ny = y;

								// The subshape's last stroke becomes its own polyline when it has
								// more than one point.
								if ( cgpts[cur_k] > 1 && cur_k + 1 < cgpts.Length )
								{
									cur_k++;
									cgpts[cur_k] = 0;
								}

								break;

							case SHX_CODE_XY:
								sx1 = format_ary[pos_i++];
								sy = format_ary[pos_i++];

								// Operand bytes are stored 0..255, so values above 127 are turned
								// back into signed offsets. For example, 254 becomes -2.
								if ( sx1 > 127 )
									sx1 -= 256;

								if ( sy > 127 )
									sy -= 256;

								cnt += 2;

								nx += sx1 * vscale;
								ny += sy * vscale;

								if ( pendown )
								{
									if ( penline )
									{
										cgpt[cur_j].x = x;
										cgpt[cur_j++].y = y;

										cgpts[cur_k] += 1;
										penline = false;
									}

									cgpt[cur_j].x = nx;
									cgpt[cur_j++].y = ny;

									cgpts[cur_k] += 1;
								}
								else
									penline = true;

								x = nx;
								y = ny;
								width = x;
								break;

							case SHX_CODE_XY_SEQ:
								// Pairs of offsets are read until the pair (0,0) or the end of the
								// byte budget.
								while ( cnt < defLen && pos_i + 3 <= format_ary.Length && cur_j + 2 <= cgpt.Length )
								{
									sx1 = format_ary[pos_i++];
									sy = format_ary[pos_i++];

									if ( sx1 > 127 )
										sx1 -= 256;

									if ( sy > 127 )
										sy -= 256;

									cnt += 2;

									if ( sx1 == 0 && sy == 0 )
										break;

									nx += sx1 * vscale;
									ny += sy * vscale;

									if ( pendown )
									{
										if ( penline )
										{
											cgpt[cur_j].x = x;
											cgpt[cur_j++].y = y;

											cgpts[cur_k] += 1;
											penline = false;
										}

										cgpt[cur_j].x = nx;
										cgpt[cur_j++].y = ny;

										cgpts[cur_k] += 1;
									}
									else
										penline = true;

									x = nx;
									y = ny;
									width = x;
								}

								break;

							case SHX_CODE_OCTARC:
								// Octant arc: a signed radius byte and a flag byte. In the flag,
								// the top bit is the direction, bits 4 to 6 give the start octant,
								// and the low 3 bits give the number of octants.
								radius = format_ary[pos_i++];
								flag = format_ary[pos_i++];

								if ( radius > 127 )
									radius -= 256;

								cnt += 2;

								str_k = cur_j;

								// The arc's start point is stored first if a new stroke is
								// starting.
								if ( penline )
								{
									cgpt[cur_j].x = x;
									cgpt[cur_j++].y = y;

									if ( pendown )
										cgpts[cur_k] += 1;

									penline = false;
								}

								MkArc( ref x, ref y, 1.0 * radius * vscale, flag, ref pendown, ref cgpt, ref cur_j, ref cur_k, ref cgpts );

								if ( !pendown )
								{
									// With the pen up, the arc's points are discarded by rewinding
									// cur_j, but the position still moves to the arc's end.
									cur_j = str_k;
									penline = true;
								}

								nx = x;
								ny = y;
								break;

							case SHX_CODE_FRACTARC:
								// Fractional arc: start offset, end offset, radius high byte,
								// radius low byte and flag. For example, a high byte of 1 and a
								// low byte of 44 give radius 300.
								off1 = format_ary[pos_i++];
								off2 = format_ary[pos_i++];
								radHi = format_ary[pos_i++];
								radLo = format_ary[pos_i++];
								flag = format_ary[pos_i++];
								cnt += 5;

								radius = radHi * 256 + radLo;

								str_k = cur_j;

								if ( penline )
								{
									cgpt[cur_j].x = x;
									cgpt[cur_j++].y = y;

									if ( pendown )
										cgpts[cur_k] += 1;

									penline = false;
								}

								MkBigArc( off1, off2, ref x, ref y, 1.0 * radius * vscale, flag, ref pendown, ref cgpt, ref cur_j, ref cur_k, ref cgpts );

								if ( !pendown )
								{
									cur_j = str_k;
									penline = true;
								}

								nx = x;
								ny = y;
								break;

							case SHX_CODE_BULGEARC:
								// Bulge arc: a signed end offset (dx, dy) and a signed bulge from
								// -127 to 127. The end point is known before MkFractArc fills in
								// the curve.
								sx1 = format_ary[pos_i++];
								sy = format_ary[pos_i++];

								if ( sx1 > 127 )
									sx1 -= 256;

								if ( sy > 127 )
									sy -= 256;

								nx += sx1 * vscale;
								ny += sy * vscale;

								flag = format_ary[pos_i++];

								if ( flag > 127 )
									flag -= 256;

								cnt += 3;

								str_k = cur_j;

								if ( penline )
								{
									cgpt[cur_j].x = x;
									cgpt[cur_j++].y = y;

									if ( pendown )
										cgpts[cur_k] += 1;

									penline = false;
								}

								MkFractArc( x, y, nx, ny, flag, ref pendown, ref cgpt, ref cur_j, ref cur_k, ref cgpts );

								if ( !pendown )
								{
									cur_j = str_k;
									penline = true;
								}

								x = nx;
								y = ny;
								break;

							case SHX_CODE_BULGEARC_SEQ:
								// The rewind point is taken once, so with the pen up the whole
								// sequence of arcs is discarded together.
								str_k = cur_j;

								// Each item is dx, dy and bulge. A (0,0) pair ends the sequence
								// without a bulge byte.
								while ( cnt < defLen && pos_i + 3 <= format_ary.Length && cur_j + 2 <= cgpt.Length )
								{
									sx1 = format_ary[pos_i++];
									sy = format_ary[pos_i++];

									if ( sx1 > 127 )
										sx1 -= 256;

									if ( sy > 127 )
										sy -= 256;

									cnt += 2;

									if ( sx1 == 0 && sy == 0 )
										break;

									nx += sx1 * vscale;
									ny += sy * vscale;

									flag = format_ary[pos_i++];

									if ( flag > 127 )
										flag -= 256;

									cnt++;

									if ( penline )
									{
										cgpt[cur_j].x = x;
										cgpt[cur_j++].y = y;

										if ( pendown )
											cgpts[cur_k] += 1;

										penline = false;
									}

									MkFractArc( x, y, nx, ny, flag, ref pendown, ref cgpt, ref cur_j, ref cur_k, ref cgpts );

									x = nx;
									y = ny;
								}

								if ( !pendown )
								{
									cur_j = str_k;
									penline = true;
								}

								break;

							case SHX_CODE_VERTICAL:
								// only for vertical text: skip the next command
								cu = (ushort)format_ary[pos_i++];
								cnt++;

								switch ( cu )
								{
									case SHX_CODE_DIVIDE:
									case SHX_CODE_MULTIPLY:
									case SHX_CODE_GO_SUB:
										pos_i++;
										cnt++;
										break;

									case SHX_CODE_XY:
									case SHX_CODE_OCTARC:
										pos_i += 2;
										cnt += 2;
										break;

									case SHX_CODE_FRACTARC:
										pos_i += 5;
										cnt += 5;
										break;

									case SHX_CODE_BULGEARC:
										pos_i += 3;
										cnt += 3;
										break;

									default:
										break;
								}

								break;

							default:
								break;
							} // endof switch
						}
					}

					// Hands the updated point and polyline counts back to the caller, which
					// continues from them.
					pos_j = cur_j;
					pos_k = cur_k;

					if ( pos != -1 )
						pos = pos_i;

					return true;
				}
			}

			// Code not found: the counts are zeroed, and pos is reset to 0 unless this was a
			// subshape search.
			pos_j = 0;
			pos_k = 0;

			if ( pos != -1 )
				pos = 0;

			return false;
		}

		/// <summary>
		/// Direction of the vector from (x,y) to (kx,ky), in radians from 0 to 2π. Atan gives only
		/// a half-plane result, so negative dx adds or subtracts π. For example, from (0,0) to
		/// (-1,1): atan(-1) = -π/4, plus π gives 3π/4.
		/// </summary>
		static double CalcAngle( double x, double y, double kx, double ky )
		{
			double dWidth = ( kx - x );
			double dHeight = ( ky - y );
			double _dAng;

			// A vertical vector is handled apart, which avoids dividing by zero.
			if ( dWidth == 0 )
			{
				if ( dHeight >= 0 )
					_dAng = +(( Math.PI / 2.0 ));
				else
					_dAng = -(( Math.PI / 2.0 ));
			}
			else
			{
				_dAng = Math.Atan( dHeight / dWidth );

				if ( dWidth < 0 )
				{
					if ( dHeight >= 0 )
						_dAng += Math.PI;
					else
						_dAng -= Math.PI;
				}
			}

			if ( _dAng < 0 )
				_dAng += ( Math.PI * 2.0f );

			return ( _dAng );
		}


		/// <summary>
		/// Appends the points of an SHX octant arc starting at (x,y), at 10-degree steps, and
		/// leaves (x,y) on the arc's end.
		/// </summary>
		static
		       void
		       MkArc( ref double x,
		              ref double y,
		              double radius,
		              /* flag */ int flag,
		              ref t_WinBOOL penDown,
		              ref CPOINT[] cgpt, ref int pos_j, ref int pos_k, ref ushort[] cgpts
		            )
		{
			/* octant offset */
			float[] num1 = { 90, 135, 180, 225, 270, 315, 0, 45 };
			// Each table entry is the start octant's angle plus or minus 90 degrees, so that theta
			// + 90 degrees points from the start toward the centre. For example, counterclockwise
			// octant 0 gives 90 degrees, which puts the centre at (x - r, y).
			float[] num2 = { 270, 315, 0, 45, 90, 135, 180, 225 };

			CPOINT plot, pt1, pt2;
			double check_r, theta1, pass_thet, theta, ang;
			const double ARC_STEP = 0.17453292519943295; // 10 degrees

			int cw_ccw = ( ( ( flag & 0x80 ) == 0 ) ? 0 : 1 ); /* !=0:CW, ==0:CCW */
			t_WinBOOL CW = ( cw_ccw != 0 );

			flag &= 0x7F;

			int octant1, octant2;

			octant1 = ( flag & 0x70 ) >> 4;
			octant2 = ( flag & 0x07 );

			// A count of 0 means all 8 octants, a full circle.
			if ( octant2 == 0 )
				octant2 = 8;

			theta = ( CW ) ? num2[octant1] : num1[octant1];
			theta = theta / 180.0 * Math.PI; /* offset of start position(octant) */

			pt1 = new CPOINT();
			pt1.x = x;
			pt1.y = y;

			ang = theta + Math.PI / 2;
			check_r = ( CW ? ( -radius ) : radius );

			pt2 = new CPOINT();
			// The centre is offset from the start point by the radius, on the side that matches
			// the direction.
			pt2.x = pt1.x + check_r * Math.Cos( ang );
			pt2.y = pt1.y + check_r * Math.Sin( ang );

			// Here check_r is reused as the sweep in radians. For example, 2 octants gives π/2.
			check_r = octant2 * 45.0 / 180.0 * Math.PI;

			// Angle from the centre to the start point; every step is measured from it.
			theta1 = CalcAngle( pt2.x, pt2.y, pt1.x, pt1.y );

			pass_thet = 0;
			// Steps 10 degrees at a time and clamps the last step to the sweep, so a 90-degree arc
			// gives about 9 points. It also stops when cgpt is full.
			while ( pass_thet < check_r && pos_j < cgpt.Length )
			{
				if ( ( pass_thet += ARC_STEP ) > check_r )
					pass_thet = check_r;

				if ( CW )
					ang = theta1 - pass_thet;
				else
					ang = theta1 + pass_thet;

				plot = new CPOINT();
				plot.x = pt2.x + radius * Math.Cos( ang );
				plot.y = pt2.y + radius * Math.Sin( ang );

				cgpt[pos_j].x = plot.x;
				cgpt[pos_j].y = plot.y;
				pos_j = pos_j + 1;

				// Points are always written but counted only with the pen down; callers rewind
				// cur_j when the pen is up.
				if ( penDown )
					cgpts[pos_k]++;

				x = plot.x;
				y = plot.y;
			}
		}

		/// <summary>
		/// SHX fractional arc: like MkArc, but the start and end can fall inside an octant rather
		/// than on its boundary.
		/// </summary>
		static
		       void
		       MkBigArc( int startOffset,
		                 int endOffset,
		                 ref double x,
		                 ref double y,
		                 double radius,
		                 int flag,
		                 ref t_WinBOOL penDown,
		                 ref CPOINT[] cgpt, ref int pos_j, ref int pos_k, ref ushort[] cgpts
		               )
		{
			/* octant offset */
			float[] num1 = { 90, 135, 180, 225, 270, 315, 0, 45 };
			float[] num2 = { 270, 315, 0, 45, 90, 135, 180, 225 };

			int cw_ccw = ( ( ( flag & 0x80 ) == 0 ) ? 0 : 1 ); /* !=0:CW, ==0:CCW */
			t_WinBOOL CW = ( cw_ccw != 0 );

			int octant1, octant2;
			double sweep, theta, startOff, endOff, startAng, pass_thet, ang;
			const double ARC_STEP = 0.17453292519943295; // 10 degrees

			flag &= 0x7F;

			octant1 = ( flag & 0x70 ) >> 4;
			octant2 = ( flag & 0x07 );

			if ( octant2 == 0 )
				octant2 = 8;

			theta = ( CW ) ? num2[octant1] : num1[octant1];
			theta = theta / 180.0 * Math.PI;

			// offsets are given in units of 256ths of 45 degrees
			startOff = startOffset * 0.17578 / 180.0 * Math.PI;
			endOff = endOffset * 0.17578 / 180.0 * Math.PI;

			// The start offset turns the start angle along the arc's direction.
			if ( CW )
				theta -= startOff;
			else
				theta += startOff;

			CPOINT center;
			center = new CPOINT();
			center.x = x;
			center.y = y;

			ang = theta + Math.PI / 2.0;
			sweep = CW ? -radius : radius;

			center.x = center.x + sweep * Math.Cos( ang );
			center.y = center.y + sweep * Math.Sin( ang );

			// With no end offset, the last octant is swept in full; otherwise it ends partway
			// through. For example, 3 octants with an end offset of 128 sweep 2*45 + 22.5 = 112.5
			// degrees, before the start offset is taken off.
			if ( endOff == 0 )
				sweep = octant2 * 45.0 / 180.0 * Math.PI;
			else
				sweep = ( octant2 - 1 ) * 45.0 / 180.0 * Math.PI + endOff;

			sweep -= startOff;

			// Angle from the centre back to the start point, opposite to the direction used to
			// place the centre.
			startAng = CW ? theta + Math.PI / 2.0 : theta - Math.PI / 2.0;

			pass_thet = 0;
			// Steps 10 degrees at a time as in MkArc, with the last step clamped to the sweep.
			while ( pass_thet < sweep && pos_j < cgpt.Length )
			{
				if ( ( pass_thet += ARC_STEP ) > sweep )
					pass_thet = sweep;

				if ( CW )
					ang = startAng - pass_thet;
				else
					ang = startAng + pass_thet;

				CPOINT plot;
				plot = new CPOINT();
				plot.x = center.x + radius * Math.Cos( ang );
				plot.y = center.y + radius * Math.Sin( ang );

				cgpt[pos_j].x = plot.x;
				cgpt[pos_j].y = plot.y;
				pos_j = pos_j + 1;

				if ( penDown )
					cgpts[pos_k]++;

				x = plot.x;
				y = plot.y;
			}
		}

		/// <summary>
		/// Appends points for an SHX bulge arc from (x1,y1) to (x2,y2). The chord's midpoint is
		/// pushed sideways by the bulge, and the circle through start, pushed midpoint and end is
		/// then walked in 10-degree steps.
		/// </summary>
		static
		       void
		       MkFractArc
		       (
		       double x1,
		       double y1,
		       double x2,
		       double y2,
		       int flag,
		       ref t_WinBOOL ud,
		       ref CPOINT[] cgpt, ref int pos_j, ref int pos_k, ref ushort[] cgpts
		       )
		{
			/* flag;  -127 <= flag <= 127;
			 Direction is given by the sign of the flag;
			   flag > 0 -> counterclockwise,
			   flag < 0 -> clockwise.
			 flag == 0 -> straight line. */

			int cur_j = pos_j;
			int cur_k = pos_k;
			CPOINT pt0, pt1, mid, center, plot;
			bool CW = flag < 0;
			double arcthe = 0;
			double theta0 = 0;
			double theta1 = 0;

			// A zero bulge is a straight line, so only the end point is appended.
			if ( flag == 0 )
			{
				cgpt[cur_j].x = x2;
				cgpt[cur_j++].y = y2;

				if ( ud )
					cgpts[cur_k] += 1;

				pos_j = cur_j;
				pos_k = cur_k;
				return;
			}

			center = new CPOINT();

			pt0 = new CPOINT();
			pt0.x = x1;
			pt0.y = y1;

			pt1 = new CPOINT();
			pt1.x = x2;
			pt1.y = y2;

			mid = new CPOINT();
			mid.x = ( x1 + x2 ) / 2.0;
			mid.y = ( y1 + y2 ) / 2.0; // midpoint

			double arcthemax, pass_theta, theta2, rot;
			// Perpendicular to the chord, pointing to its right.
			double theta = CalcAngle( pt0.x, pt0.y, pt1.x, pt1.y ) - Math.PI / 2.0;
			double dist = Math.Sqrt( Math.Pow( pt0.x - pt1.x, 2.0 ) + Math.Pow( pt0.y - pt1.y, 2.0 ) );
			// The bulge is a fraction of the half chord. For example, flag 127 pushes the midpoint
			// by half the chord, which gives a semicircle; flag 64 pushes it by about half that.
			double bulge = flag / 127.0 * dist / 2.0;

			mid.x = mid.x + bulge * Math.Cos( theta );
			mid.y = mid.y + bulge * Math.Sin( theta );

			// Finds the circle through the three points. arcthe comes back as the radius, measured
			// from the centre to the pushed midpoint.
			bool fg_calc = GetArcPoint( pt0.x, pt0.y, mid.x, mid.y, pt1.x, pt1.y, ref center.x, ref center.y, ref arcthe, ref theta0, ref theta1 );

			if ( fg_calc )
			{
				// The sweep is the angle at the centre between start and end, folded to at most π
				// because a bulge arc never exceeds a semicircle.
				arcthemax = CalcAngle( pt0.x, pt0.y, center.x, center.y, pt1.x, pt1.y );

				if ( arcthemax > ( Math.PI ) )
					arcthemax = 2.0 * Math.PI - arcthemax;

				theta2 = 0.17453292519943295; // 10 degrees
				rot = CalcAngle( center.x, center.y, pt0.x, pt0.y ) /* rotation */;
				pass_theta = 0;

				while ( pass_theta < arcthemax && cur_j < cgpt.Length )
				{
					// The step that passes the sweep snaps to the exact end point, so the arc ends
					// on (x2,y2) without rounding drift.
					if ( ( pass_theta += theta2 ) > arcthemax )
					{
						cgpt[cur_j].x = pt1.x;
						cgpt[cur_j++].y = pt1.y;
						cgpts[cur_k]++;
						break;
					}

					if ( CW )
					{
						theta = rot - pass_theta;
					}
					else
					{
						theta = rot + pass_theta;
					}

					plot = new CPOINT();
					plot.x = center.x + arcthe * Math.Cos( theta ); /* angular arc */
					plot.y = center.y + arcthe * Math.Sin( theta ); /* angular arc */

					cgpt[cur_j].x = plot.x;
					cgpt[cur_j++].y = plot.y;

					if ( ud )
						cgpts[cur_k] += 1;
				}
			}

			pos_j = cur_j;
			pos_k = cur_k;
		}

		static
		       t_WinBOOL
		       GetChardefOff
		       (
		       char code,
		       Win32.VCF_CHAR[] src,
		       ref double W1,
		       ref double W2,
		       ref double H
		       )
		{
			double filesize;

			int i;
			t_WinBOOL retval = false;
			filesize = 10000.0;

			// Searches from the end toward the start and stops at the first match. Index 0 is
			// never examined.
			for ( i = src.Length - 1; i > 0; i-- )
			{
				if ( src[i].CharCode == code )
				{
					// Metrics are divided by 10000. For an SHX glyph with H 1000 this gives 0.1.
					W1 = src[i].W1 / filesize;
					W2 = src[i].W2 / filesize;
					H = src[i].H / filesize;

					retval = true;
					break;
				}
			}

			return ( retval );
		}

		/// <summary>
		/// Same as the overload below with a width factor of 1.0.
		/// </summary>
		public static List<DSegment2D>
		       GetTextOutLine
		       ( c_DSTR text
		         , c_DSTR fontName
		         , FontStyle fontStyle
		         , double x
		         , double y
		         , double z
		         , double angle
		       , double height
		       , ReferenceLocation textAlign
		       , ref c_DSTR substitute
		       , out double length
		       )
		{
			return GetTextOutLine(
					text, fontName, fontStyle, x, y, z,
					1.0
					, angle, height, textAlign, ref substitute,
					out length
					);
		}

		/// <summary>
		/// Registers and activates the font, then builds every character's outline as line segments
		/// in drawing units, advancing along the rotation angle. length returns the total advance.
		/// The segments are finally shifted for the chosen reference location.
		/// </summary>
		public static List<DSegment2D>
		       GetTextOutLine
		       ( c_DSTR text
		         , c_DSTR fontName
		         , FontStyle fontStyle
		         , double x
		         , double y
		         , double z
		         , double relativeXScaleFactor
		       , double angle
		       , double height
		       , ReferenceLocation textAlign
		       , ref c_DSTR substitute
		       , out double length
		       )
		{
			if ( fontName == null )
				throw new ArgumentNullException( "fontName" );

			length = 0;
			IList<DSegment2D> seg2ds = new List<DSegment2D>();
			bool someExceptionOccured = false;

			string strMsg = string.Empty;
			try
			{
				// Failures are rethrown with an "Exception: " prefix in the message. An
				// IndexOutOfRangeException from loading is reported as a missing default SHX font.
				RegistFont( fontName, fontStyle, ref substitute );
			}
			catch( FileNotFoundException fex )
			{
				someExceptionOccured = true;
				strMsg = "Exception: " + fex.Message + Environment.NewLine;

				throw new FileNotFoundException( strMsg );
			}
			catch( InvalidOperationException ioex )
			{
				someExceptionOccured = true;
				strMsg = "Exception: " + ioex.Message + Environment.NewLine;

				throw new InvalidOperationException( strMsg );
			}
			catch( IndexOutOfRangeException )
			{
				someExceptionOccured = true;
				strMsg = "Missing Default Shx Font..." + Environment.NewLine;

				throw new IndexOutOfRangeException( strMsg );
			}

			// 여기서는 같은 오브젝트 에러는 일단 발생하지 않는다고 본다.
			if ( !someExceptionOccured )
			{
				// Decided from the requested name, not from any substitute. It controls whether
				// TTChar2CGmPoint closes each contour.
				bool hasTrueType = !fontName.ToUpperInvariant().Contains( ".SHX" );
				// Valid only because RegistFont succeeded just above.
				Win32.VCF_CHAR[] chars = DefaultFonts()[ActiveFontIdx()].Value;

				if ( chars.Length > 0 && text != null && text.Length > 0 )
				{
					// then LOAD Font Object!!!
					double factor;
					double dMin = 0.0f;
					double dMax = 0.0f;
					double dMinMax = 0.0;

					// Per-character buffers for up to 202 polylines and 2002 points, reused for
					// every character. A character whose outline overflows them throws inside
					// GetCharLines and is skipped by the catch below.
					int[] linePt = new int[202];
					int longxyzpt = 2002;
					CGmPoint[] longxyz = new CGmPoint[longxyzpt];
					int longint = 0;

					CGmPoint[] txo = new CGmPoint[5];
					CGmPoint Start = new CGmPoint( x, y, z );
					TEXTPRM prm = new TEXTPRM();

					prm.Height = height;
					prm.RotAngle = angle / 180.0 * Math.PI;
					prm.WidthFactor = relativeXScaleFactor;
					prm.Oblique = 0;
					prm.GenerationFlag = 0;
					//
					if ( GetChardefOff( 'T', chars, ref dMin, ref dMax, ref dMinMax ) )
					{
						factor = dMinMax;
					}
					else
					{
						factor = 1.0f;
					}

					for ( int i = 0; i < text.Length; i++ )
					{
						char cc = text[i];

						try
						{
							// dMinMax returns the character's advance in text-height units. A
							// character missing from the font yields no lines and an advance of
							// 1.0.
							GetCharLines( cc, factor, hasTrueType, ref longxyz, ref linePt, ref longint, out dMinMax );
						}
						catch
						{
							continue;
						}

						// Moves the points into place and advances Start. dMinMax comes back
						// scaled by the height and width factor, ready to add to length.
						LoadText( prm, ref Start, ref longxyz, ref linePt, longint, ref dMinMax, ref txo );

						length = length + dMinMax;
						int k = 0;
						var tmpList = new List<DPoint3D>();

						// Points are paired in order. Each shared point is re-added as the start
						// of the next pair, except after a polyline's last point, so a polyline of
						// n points gives n-1 segments. For example, 3 points give 2 segments.
						for ( int j = 0; j < longint; j++ )
						{
							for ( int i1 = 0; i1 < linePt[j]; i1++ )
							{
								tmpList.Add(
									new DPoint3D(
										longxyz[k].x,
										longxyz[k].y,
										longxyz[k].z
										)
									       );
								if ( tmpList.Count == 2 )
								{
									DLine3D line3d = new DLine3D(
										new DPoint3D( tmpList[0] ),
										new DPoint3D( tmpList[1] )
									                );
									seg2ds.Add( (DSegment2D)line3d );

									tmpList.Clear();
									if ( i1 < linePt[j] - 1 )
									{
										tmpList.Add(
											new DPoint3D(
												longxyz[k].x,
												longxyz[k].y,
												longxyz[k].z
												)
										           );

									}
								}
								k++;
							}
						}
					}
				}
			}

			double dWOffset = 0.0;
			double dHOffset = 0.0;

			// Horizontal shift as a fraction of the total advance, and vertical shift as a
			// fraction of the height. For example, TR moves everything by (-length, -height).
			switch ( textAlign )
			{
				case ReferenceLocation.TL:
				case ReferenceLocation.CL:
				case ReferenceLocation.BL:
					dWOffset = 0.0;
					break;

				case ReferenceLocation.TC:
				case ReferenceLocation.CC:
				case ReferenceLocation.BC:
					dWOffset = -0.5;
					break;

				case ReferenceLocation.TR:
				case ReferenceLocation.CR:
				case ReferenceLocation.BR:
					dWOffset = -1.0;
					break;
			}
			switch ( textAlign )
			{
				case ReferenceLocation.TL:
				case ReferenceLocation.TC:
				case ReferenceLocation.TR:
					dHOffset = -1.0;
					break;

				case ReferenceLocation.CL:
				case ReferenceLocation.CC:
				case ReferenceLocation.CR:
					dHOffset = -0.5;
					break;

				case ReferenceLocation.BL:
				case ReferenceLocation.BC:
				case ReferenceLocation.BR:
					dHOffset = 0.0;
					break;
			}

			// The shift is applied along the X and Y axes and does not follow the rotation angle.
			if ( dWOffset != 0.0 || dHOffset != 0.0 )
				DSegment2D.Move(
					ref seg2ds,
					length * dWOffset,
					height * dHOffset,
					0.0f
				               );

			// Returns a new list holding the same segments.
			return new List<DSegment2D>( seg2ds );
		}

		static double fixedToDouble( Win32.FIXED fixedtype )
		{
			// FIXED is 16.16 fixed point: the integer part plus fract/65536. For example, value 3
			// and fract 32768 give 3.5.
			return ( Convert.ToDouble( fixedtype.value ) + ( Convert.ToDouble( fixedtype.fract ) * 1.52587890625E-05 ) );
		}

		/// <summary>
		/// Reads one glyph through GDI. It returns the advance (W2), black-box width (W1) and
		/// height above the baseline (H), and fills ver and plineSizes with the contours from the
		/// outline buffer. It returns false if the metrics call fails or the outline does not fit
		/// in the 16,384-byte buffer.
		/// </summary>
		static
		       t_WinBOOL
		       GetFontTTF( c_PTR hdc,
		                   uint code,
		                   ref IntPtr lpBuffer,
		                   ref ushort ptCount,
		                   ref Win32.VCF_POINT[] ver,
		                   ref ushort plineCnt,
		                   ref ushort[] plineSizes,
		                   ref ushort W1,
		                   ref ushort W2,
		                   ref ushort H )
		{
			Win32.GLYPHMETRICS GM;
			GM = new Win32.GLYPHMETRICS();

			int pos = 0;
			int x;
			uint cbBuffer;
			int sz_PolyHeader = Marshal.SizeOf( typeof( Win32.TTPOLYGONHEADER ) );
			int sz_CurveHeader = Marshal.SizeOf( typeof( Win32.TTPOLYCURVEHEADER ) );
			int sz_Point = Marshal.SizeOf( typeof( Win32.POINTFX ) );

			Win32.MAT2 mat2 = new Win32.MAT2();
			// Identity transform, so the outline is returned unscaled and unrotated.
			mat2.eM11.value = 1;
			mat2.eM12.value = 0;
			mat2.eM21.value = 0;
			mat2.eM22.value = 1;

			cbBuffer = GetGlyphOutline( hdc, code, 0, out GM, 0, c_PTR.Zero, ref mat2 );

			if ( cbBuffer != uint.MaxValue ) // GDI_ERROR
			{
				// Metrics come from the metrics-only call; H is the top of the glyph's black box
				// above the baseline.
				W2 = (ushort)Math.Abs( GM.gmCellIncX );
				W1 = (ushort)GM.gmBlackBoxX;
				H = (ushort)GM.gmptGlyphOrigin.y;
				// First native-outline call only measures the buffer size.
				cbBuffer = GetGlyphOutline( hdc, code, 2, out GM, 0, c_PTR.Zero, ref mat2 );

				// The 16,300 limit keeps the outline inside the 16k buffer that ShtToShp
				// allocates.
				if ( ( cbBuffer != uint.MaxValue ) && ( cbBuffer < 16300 ) ) // Read Too Many!!!
				{
					GetGlyphOutline( hdc, code, 2, out GM, cbBuffer, lpBuffer, ref mat2 );

					if ( H == 0 )
						H = (ushort)GM.gmptGlyphOrigin.y;

					ptCount = 0;
					plineCnt = 0;

					// Sizes accumulate with ++, so each contour's slot is zeroed before use.
					plineSizes[plineCnt] = 0;

					while ( pos < cbBuffer )
					{
						// The buffer is a run of TTPOLYGONHEADER records, one per contour. Each
						// gives a start point and cb, the byte size of the whole contour including
						// this header.
						Win32.TTPOLYGONHEADER p = (Win32.TTPOLYGONHEADER)Marshal.PtrToStructure( new IntPtr( lpBuffer.ToInt64() + pos ), typeof( Win32.TTPOLYGONHEADER ) );

						ver[ptCount].x = fixedToDouble( p.pfxStart.x );
						ver[ptCount].y = fixedToDouble( p.pfxStart.y );
						ver[ptCount].bFix = 1;

						int maxptr = pos + (int)p.cb;
						pos += sz_PolyHeader; //  lpPolyHeader++;

						++ptCount;
						// The contour's start point is always on-curve.
						++plineSizes[plineCnt];

						while ( pos < maxptr )
						{
							Win32.TTPOLYCURVEHEADER q = (Win32.TTPOLYCURVEHEADER)Marshal.PtrToStructure( new IntPtr( lpBuffer.ToInt64() + pos ), typeof( Win32.TTPOLYCURVEHEADER ) );
							pos += sz_CurveHeader;

							// wType 1 is a polyline, whose points are all on-curve. wType 2 is a
							// quadratic spline, where every point but the last is an off-curve
							// control point.
							ushort kszType = q.wType; // 1/2
							ushort kszPoint = q.cpfx;

							for ( x = 0; x < kszPoint; x++ )
							{
								Win32.POINTFX pt = (Win32.POINTFX)Marshal.PtrToStructure( new IntPtr( lpBuffer.ToInt64() + pos ), typeof( Win32.POINTFX ) );
								pos += sz_Point; //   lpPointFX++;

								ver[ptCount].x = fixedToDouble( pt.x );
								ver[ptCount].y = fixedToDouble( pt.y );

								if ( kszType == 2 )
								{
									if ( x == kszPoint - 1 )
									{
										ver[ptCount].bFix = 1; // update
									}
									else
									{
										ver[ptCount].bFix = 0;
									}
								}
								else
								{
									ver[ptCount].bFix = 1;
								}

								++ptCount;
								++plineSizes[plineCnt];
							} // for(x)
						} // while()

						// Moves to the next contour slot and zeroes it, so plineSizes needs one
						// slot more than the number of contours. Overflowing ver or plineSizes
						// throws IndexOutOfRangeException.
						++plineCnt;
						plineSizes[plineCnt] = 0;
					} // while(pos)

					return true;
				} // end if(...)
			} // end if(cbBuffer != uint.MaxValue)

			return false;
		}

		// Parse Text Function
		static
		       t_WinBOOL
		       GetCharLines
		       (
		       c_CHAR c,
		       double fontHeight,
		       t_WinBOOL fg_ttf,
		       ref CGmPoint[] xyz,
		       ref int[] pt_off,
		       ref int val,
		       out double returnVal
		       )
		{
			// Returns false when the character is not in the active font; returnVal is still set.
			if ( TTChar2CGmPoint( c, fontHeight, fg_ttf, ref xyz, ref pt_off, ref val, out returnVal ) )
				return true;

			return false;
		}

		// Convert shp -> CGmPoint Obj
		static
		       t_WinBOOL
		       TTChar2CGmPoint
		       (
		       c_CHAR Ascii,
		       double fontHeight,
		       t_WinBOOL fg_ttf,
		       ref CGmPoint[] xyz,
		       ref int[] pt_off,
		       ref int val,
		       out double returnVal
		       )
		{
			int k2, pt;
			double c_Width = 1.0;
			double WtD, px, py;
			byte pbFix;
			t_WinBOOL retbool = false;
			CGmPoint tp = null;
			CGmPoint start = null;
			CGmPoint[] arcpt = new CGmPoint[32];
			int cp;
			CGmPoint[] arcOut = new CGmPoint[300];
			int sz, outIdx, j;
			bool arc_t, isFirst;

			// Always reads the active font set by RegistFont.
			Win32.VCF_CHAR[] charPtr = DefaultFonts()[ActiveFontIdx()].Value;

			int i = charPtr.Length - 1;
			WtD = 10000.0;

			val = 0;
			int cArc = 15;
			int cnt_i, k;

			// Searches from the end and stops at the first glyph with this code.
			for ( ; i >= 0; --i )
			{
				if ( charPtr[i].CharCode == Ascii )
				{
					// Advance in text-height units. For example, SHX W2 900 with a height factor
					// of 0.1 gives 900 / 10000 / 0.1 = 0.9.
					c_Width = ( 1.0 * charPtr[i].W2 / WtD / fontHeight );

					val = charPtr[i].nPL;

					outIdx = 0;

					cnt_i = 0;

					for ( j = 0; j < charPtr[i].nPL; j++ )
					{
						pt_off[j] = 0;
						pt = charPtr[i].plineSizes[j];

						cp = 0;

						arc_t = false;
						isFirst = true;

						for ( k = 0; k < pt; k++ )
						{
							px = charPtr[i].ver[cnt_i].x;
							py = charPtr[i].ver[cnt_i].y;
							pbFix = charPtr[i].ver[cnt_i].bFix;

							tp = new CGmPoint();
							// The same division maps the 'T' height to 1.0. For example, an SHX y
							// of 1000 becomes 1000 / 10000 / 0.1 = 1.0.
							tp.x = px / WtD / fontHeight;
							tp.y = py / WtD / fontHeight;
							tp.z = 0.0;

							// On-curve points, and the first point of each contour, are emitted
							// directly. A run of off-curve points is collected in arcpt after the
							// on-curve point before it.
							if ( ( pbFix & 0x01 ) == 0x01 || isFirst )
							{
								if ( isFirst )
								{
									start = new CGmPoint( tp );
									isFirst = false;
								}

								// The on-curve point that ends a run closes it, and LoadHBzArc
								// expands the run into points. The first output point is skipped
								// because it was already emitted.
								if ( arc_t )
								{
									arcpt[cp++] = tp;
									sz = 0;
									LoadHBzArc( arcpt, cp, false, cArc, ref arcOut, ref sz, 140 );
									for ( k2 = 1; k2 < sz; k2++ )
									{
										xyz[outIdx++] = new CGmPoint( arcOut[k2] );
										pt_off[j] += 1;
									}
									// The next run is anchored on the last point generated.
									arcpt[0] = new CGmPoint( arcOut[sz - 1] );
									arc_t = false;
								}
								else
								{
									xyz[outIdx++] = tp;  // add
									++pt_off[j];

									arcpt[0] = new CGmPoint( tp );
								}

								// arcpt[0] always holds the anchor, so collection restarts at
								// index 1.
								cp = 1;
							}
							else
							{
								arc_t = true;
								arcpt[cp++] = new CGmPoint( tp ); // add
							}

							++cnt_i;
						} // end for

						// TrueType outlines are closed
						if ( fg_ttf )
						{
							// A curve still open at the end of the contour is expanded back to the
							// contour's start point.
							if ( arc_t )
							{
								arcpt[cp++] = new CGmPoint( start );

								sz = 0;
								LoadHBzArc( arcpt, cp, false, cArc, ref arcOut, ref sz, 140 );

								for ( k2 = 1; k2 < sz; k2++ )
								{
									xyz[outIdx++] = new CGmPoint( arcOut[k2] );
									pt_off[j] += 1;
								}
							}
							else
							{
								// Otherwise the start point is repeated to close the contour.
								xyz[outIdx++] = start;
								pt_off[j] += 1;
							}
						}
					}

					retbool = true;

					break;
				} // end if
			} // end for

			returnVal = c_Width;

			return retbool;
		}

		/// <summary>
		/// Converts one character's unit points into drawing coordinates in place. The height
		/// scales them, x is also scaled by the width factor and sheared by the oblique angle, and
		/// they are moved to org and rotated about it. org is then advanced by the character's
		/// width along the rotation.
		/// </summary>
		static
		       void
		       LoadText
		       (
		       TEXTPRM prm,
		       ref CGmPoint org,
		       ref CGmPoint[] ptxtline,
		       ref int[] plnIndx,
		       int val,
		       ref double maxHpos,
		       ref CGmPoint[] txo
		       )
		{
			int i, j;
			int startptAdr = 0;

			double sz_x, sz_y;
			double vs_width = prm.WidthFactor;
			double tmpTan = Math.Tan( prm.Oblique );

			for ( i = 0; i < val; i++ ) // line count
			{
				for ( j = 0; j < plnIndx[i]; j++ ) // point count
				{
					sz_y = ptxtline[startptAdr].y * prm.Height;
					sz_x = ptxtline[startptAdr].x * prm.Height;
					// The oblique shear adds y * tan(angle) to x; with Oblique 0 it adds nothing.
					sz_x = sz_x * vs_width + sz_y * tmpTan;

					if ( ( prm.GenerationFlag & 0x04 ) == 0x01 ) // UP-SIDE DOWN
						sz_y = -sz_y;

					if ( ( prm.GenerationFlag & 0x02 ) == 0x01 ) // LEFT-RIGHT MIRROR
						sz_x = -sz_x;

					ptxtline[startptAdr].Set( org.x + sz_x, org.y + sz_y, org.z );

					ptxtline[startptAdr].Rotate( org, prm.RotAngle, EnPlane.GM_PLANE_XY );

					startptAdr++;
				}
			}

			// A closed box from (0,0) to (advance, 1), placed with the same transform as the
			// character.
			txo[0] = new CGmPoint( 0.0f, 0.0f, 0.0f );
			txo[1] = new CGmPoint( 0.0f, 1.0f, 0.0f );
			txo[2] = new CGmPoint( maxHpos, 1.0f, 0.0f );
			txo[3] = new CGmPoint( maxHpos, 0.0f, 0.0f );

			for ( i = 0; i < 4; i++ )
			{
				sz_y = txo[i].y * prm.Height;
				sz_x = txo[i].x * prm.Height;

				sz_x = ( sz_x * vs_width + sz_y * tmpTan );

				if ( ( prm.GenerationFlag & 0x04 ) == 0x01 )
					sz_y = -sz_y;

				if ( ( prm.GenerationFlag & 0x02 ) == 0x01 )
					sz_x = -sz_x;

				txo[i].Set( org.x + sz_x, org.y + sz_y, org.z );

				txo[i].Rotate( org, prm.RotAngle, EnPlane.GM_PLANE_XY );
			}

			txo[4] = txo[0]; // last point = first point

			// For example, Height 2.5, width factor 1 and advance 0.9 give 2.25 drawing units,
			// which the caller adds to the text length.
			maxHpos = maxHpos * prm.Height * vs_width;

			if ( ( prm.GenerationFlag & 0x02 ) == 0x01 )
				org.Polar( prm.RotAngle, -maxHpos, EnPlane.GM_PLANE_XY );
			else
				org.Polar( prm.RotAngle, maxHpos, EnPlane.GM_PLANE_XY );
		}

		/// <summary>
		/// Quadratic Bézier from p1 with control point pc toward p2. It writes p1, then the curve
		/// points at t = i/num for i = 1..num-1, never p2 itself. It stops at maxline and leaves
		/// xyzi after the last point written. For example, num 2 writes p1 and 0.25*p1 + 0.5*pc +
		/// 0.25*p2.
		/// </summary>
		static
		       void
		       MakeArcPoint
		       (
		       CGmPoint p1,
		       CGmPoint pc,
		       CGmPoint p2,
		       int num,
		       ref CGmPoint[] xyz,
		       ref int xyzi,
		       int maxline
		       )
		{
			double tt, t0, t1, t2;
			int i;
			int cnt = xyzi;    // p1 -> pc -> p2

			if ( cnt < maxline )
			{
				xyz[cnt++] = p1;
			}

			for ( i = 1; i < num; i++ )
			{
				if ( cnt >= maxline )
				{
					break;
				}

				tt = (double)i / (double)num;

				t2 = 1.0 - tt;

				t0 = t2 * t2;
				t1 = 2.0 * tt * t2;
				t2 = tt * tt;

				xyz[cnt] = new CGmPoint();

				xyz[cnt].x = t0 * p1.x + t1 * pc.x + t2 * p2.x;
				xyz[cnt].y = t0 * p1.y + t1 * pc.y + t2 * p2.y;
				xyz[cnt].z = t0 * p1.z + t1 * pc.z + t2 * p2.z;

				++cnt;
			}

			xyzi = cnt;
		}

		/// <summary>
		/// Expands a TrueType quadratic B-spline into points. Between two off-curve points the
		/// implied on-curve point is their midpoint, so every piece runs from one midpoint through
		/// a control point to the next midpoint, and each piece is drawn with MakeArcPoint. For
		/// example, [A, B, C] gives A, 14 points on the curve, then C, which is 16 in all with
		/// lntol 15.
		/// </summary>
		static
		       void
		       LoadHBzArc
		       (
		       CGmPoint[] p,
		       int splcount,
		       t_WinBOOL Closed,
		       int lntol,
		       ref CGmPoint[] xyz,
		       ref int xyzi,
		       int maxLine
		       )
		{
			int i, k;
			CGmPoint m1;
			CGmPoint m2;
			CGmPoint pMark;

			xyzi = 0;

			if ( Closed )
				splcount--;

			// Fewer than two points produce nothing.
			if ( splcount < 2 )
			{
				return;
			}

			if ( splcount == 2 )   // simple line
			{
				xyz[0] = new CGmPoint( p[0] );
				xyz[1] = new CGmPoint( p[1] );

				xyzi = 2;
				return;
			}

			// With fewer than two subdivisions, the control points themselves are returned.
			if ( lntol < 2 )
			{
				for ( i = 0; i < splcount; i++ )
				{
					xyz[i] = new CGmPoint( p[i] );
				}

				xyzi = splcount;

				return;
			}

			// The first piece runs from p[0] through p[1] to the midpoint of p[1] and p[2], or to
			// p[2] when there are only three points. It uses up p[1], hence the extra i++.
			for ( i = 0; i < splcount; i++ )
			{
				if ( i == 0 )
				{
					if ( Closed )
					{
						k = splcount - 1;

						m1 = new CGmPoint();

						m1.Set(
							( p[0].x + p[k].x ) / 2.0,
							( p[0].y + p[k].y ) / 2.0,
							( p[0].z + p[k].z ) / 2.0
						      );

						m2 = new CGmPoint( p[0] );

						pMark = new CGmPoint();

						pMark.Set(
							( p[0].x + p[1].x ) / 2.0,
							( p[0].y + p[1].y ) / 2.0,
							( p[0].z + p[1].z ) / 2.0
						         );
					}
					else
					{
						m1 = new CGmPoint( p[0] );
						m2 = new CGmPoint( p[1] );

						if ( splcount > 3 )
						{
							pMark = new CGmPoint();

							pMark.Set(
								( p[1].x + p[2].x ) / 2.0,
								( p[1].y + p[2].y ) / 2.0,
								( p[1].z + p[2].z ) / 2.0
							         );
						}
						else
						{
							pMark = new CGmPoint( p[2] );
						}

						i++;
					}
				}
				else if ( i == ( splcount - 1 ) ) // normal end point
				{
					if ( !Closed )
					{
						continue;
					}
					else
					{
						k = i - 1;
						m1 = new CGmPoint();

						m1.Set(
							( p[i].x + p[k].x ) / 2.0,
							( p[i].y + p[k].y ) / 2.0,
							( p[i].z + p[k].z ) / 2.0
						      );

						m2 = new CGmPoint( p[i] );

						pMark = new CGmPoint();

						pMark.Set(
							( p[i].x + p[0].x ) / 2.0,
							( p[i].y + p[0].y ) / 2.0,
							( p[i].z + p[0].z ) / 2.0
						         );
					}
				}
				else if ( ( i == ( splcount - 2 ) ) && ( !Closed ) ) /* end point */
				{
					// For an open spline, the last piece runs from the previous midpoint through
					// p[n-2] to the final point p[n-1].
					if ( splcount == 3 )
					{
						xyz[xyzi++] = new CGmPoint( p[i] );
						break;
					}
					else
					{
						k = i - 1;
						m1 = new CGmPoint();

						m1.Set(
							( p[i].x + p[k].x ) / 2.0,
							( p[i].y + p[k].y ) / 2.0,
							( p[i].z + p[k].z ) / 2.0
						      );

						m2 = new CGmPoint( p[i] );

						k = splcount - 1;

						pMark = new CGmPoint( p[k] );
					}
				}
				else
				{
					// Interior pieces go from the midpoint on one side of p[i], through p[i], to
					// the midpoint on the other side.
					k = i - 1;
					m1 = new CGmPoint();

					m1.Set(
						( p[i].x + p[k].x ) / 2.0,
						( p[i].y + p[k].y ) / 2.0,
						( p[i].z + p[k].z ) / 2.0
					      );

					m2 = new CGmPoint( p[i] );

					k = i + 1;

					pMark = new CGmPoint();

					pMark.Set(
						( p[i].x + p[k].x ) / 2.0,
						( p[i].y + p[k].y ) / 2.0,
						( p[i].z + p[k].z ) / 2.0
					         );
				}

				MakeArcPoint(
					m1,
					m2,
					pMark,
					lntol,
					ref xyz,
					ref xyzi,
					maxLine
				    );
			}

			// MakeArcPoint never writes a piece's end point, so the final point is appended here,
			// or the first output point when closed.
			if ( Closed )
			{
				xyz[xyzi++] = new CGmPoint( xyz[0] );
			}
			else
			{
				k = splcount - 1;

				xyz[xyzi++] = new CGmPoint( p[k] );
			}
		}

		#region  ** Helper Method  **

		// inner angle at (cx, cy) from (x1, y1) to (x2, y2)
		static double CalcAngle( double x1, double y1, double cx, double cy, double x2, double y2 )
		{
			// Angle at the centre from the direction toward (x2,y2) to the direction toward
			// (x1,y1), wrapped to 0..2π. For example, with the centre at the origin, (x1,y1) =
			// (0,1) and (x2,y2) = (1,0), this is π/2.
			double dAng = CalcAngle( cx, cy, x1, y1 ) - CalcAngle( cx, cy, x2, y2 );

			if ( dAng < 0 )
				dAng += ( Math.PI * 2.0 );

			return dAng;
		}

		/// <summary>
		/// Circumcentre of three points, found as the intersection of the perpendicular bisectors
		/// of p1-p2 and p3-p2. Each bisector is built as a 100-unit line from the chord's midpoint.
		/// </summary>
		static bool GetArcArea( double x1, double y1,
		                       double x2, double y2,
		                       double x3, double y3,
		                       ref double x, ref double y )
		{
			CGmLine line0 = new CGmLine(), line1 = new CGmLine();
			CGmPoint pt = new CGmPoint();
			line0.Start.x = ( x1 + x2 ) / 2;
			line0.Start.y = ( y1 + y2 ) / 2;
			double CalcTest = CalcAngle( x1, y1, x2, y2 );
			line0.End = line0.Start.PolarBy( CalcTest + ( Math.PI / 2.0 ), 100, EnPlane.GM_PLANE_XY );

			line1 = new CGmLine();

			line1.Start.x = ( x3 + x2 ) / 2;
			line1.Start.y = ( y3 + y2 ) / 2;
			CalcTest = CalcAngle( x3, y3, x2, y2 );
			line1.End = line1.Start.PolarBy( CalcTest + ( Math.PI / 2.0 ), 100, EnPlane.GM_PLANE_XY );
			EnIntersec res = line1.GetIntersection( ref line0, ref pt );

			// Only the two skew results are accepted; any other result returns false and leaves
			// (x, y) unchanged.
			if ( res == EnIntersec.GM_SKEW_CROSS || res == EnIntersec.GM_SKEW_NO_CROSS )
			{
				x = pt.x;
				y = pt.y;

				return true;
			}

			return false;
		}

		static bool GetArcPoint( double x1, double y1,
		                        double x2, double y2,
		                        double x3, double y3,
		                        ref double x, ref double y,
		                        ref double arcthe, ref double theta0, ref double theta1 )
		{
			double h, dk, dkd;
			// Angle at the middle point. A value near 180 degrees or near 0 means the points are
			// almost in a line and no circle is fitted.
			double angle2 = CalcAngle( x1, y1, x2, y2, x3, y3 );

			// 사실상 선에 가까운 상태임 (180 +/- 1 degree)
			if ( 3.12413936106985 < angle2 )
			{
				if ( angle2 < 3.159045946109736 )
					return false;
			}

			if ( angle2 < 0.001 || 6.282185307179586 < angle2 )
			{
				return false; // Colinear!!
			}

			if ( GetArcArea( x1, y1, x2, y2, x3, y3, ref x, ref y ) )
			{
				theta0 = CalcAngle( x, y, x1, y1 );

				if ( theta0 < 0.0f )
					theta0 = theta0 + ( 2.0 * Math.PI );

				theta1 = CalcAngle( x, y, x3, y3 );

				if ( theta1 < 0.0f )
					theta1 = theta1 + ( 2.0 * Math.PI );

				// Twice the signed area of the triangle. A negative value means clockwise order,
				// and the angles are swapped so that theta0 to theta1 runs counterclockwise.
				h = x1 * ( y2 - y3 ) + x2 * ( y3 - y1 ) + x3 * ( y1 - y2 );

				if ( h < 0.0f )
				{
					dk = theta1;
					theta1 = theta0;
					theta0 = dk;
				}

				dk = x - x2;
				dkd = y - y2;

				// The radius is measured from the centre to the middle point.
				arcthe = Math.Sqrt( dk * dk + dkd * dkd );

				return true;
			}

			return false;
		}

		/// <summary>
		/// Copies a shape's points into a glyph slot as shorts in thousandths, together with its
		/// first pj polyline sizes. For example, 0.8 becomes 800. It only fills a slot whose vertex
		/// and size arrays are both empty, so a filled slot is never overwritten.
		/// </summary>
		static
		       void MakeShp( int base_index,
		                     ref CShxChar[] shxCNew,
		                     ref CPOINT[] cGpt,
		                     int pi,
		                     int pj,
		                     ref ushort[] cGpts )
		{
			int i;

			if ( ( shxCNew[base_index].Ver.Length == 0 ) && ( shxCNew[base_index].PolyPnt.Length == 0 ) )
			{
				shxCNew[base_index].Ver = new CHARVER[pi];

				for ( int i1 = 0; i1 < pi; i1++ )
				{
					shxCNew[base_index].Ver[i1].x = (short)( cGpt[i1].x * 1000.0 );
					shxCNew[base_index].Ver[i1].y = (short)( cGpt[i1].y * 1000.0 );
				}

				shxCNew[base_index].nPline = pj;

				shxCNew[base_index].PolyPnt = new ushort[pj];

				for ( i = 0; i < pj; i++ )
					shxCNew[base_index].PolyPnt[i] = cGpts[i];
			}
		}

		// compare two bighashs' code
		static int bighash_Compare(BIG_HASH x, BIG_HASH y)
		{
			// Ascending order by code, for List.Sort.
			if(x.Code > y.Code)
				return 1;
			else if(x.Code == y.Code)
				return 0;
			else if(x.Code < y.Code)
				return -1;

			return 0;
		}

		/// <summary>
		/// Loads an installed TrueType family and style through GDI and stores one glyph table for
		/// every code point the font reports, capped at 1280. If the family cannot be used, it
		/// shows a message, falls back to a substitute family and reports that name through subst.
		/// </summary>
		static
		       void ShtToShp( c_DSTR fontName, FontStyle fntstFontStyle, ref c_DSTR subst )
		{
			if ( fontName == null )
				throw new ArgumentNullException( "fontName" );

			if ( CheckFontName( fontName, fntstFontStyle ) == true )
				return;

			c_PTR hHandle;
			c_PTR hOldFont = c_PTR.Zero;
			c_PTR hFont = c_PTR.Zero;
			uint buf_bytes = 0;

			// Outline buffer handed to every GetFontTTF call, sized to match its 16,300-byte
			// limit.
			hHandle = Marshal.AllocHGlobal( 16384 /* 16k */ );

			// A 1x1 bitmap gives a device context to select the font into.
			var bmp = new Bitmap( 1, 1 );
			var gr = Graphics.FromImage( bmp );
			var graph_hdc = gr.GetHdc();
			Font fn = null;
			bool hasError = false;
			string errMsg = string.Empty;

			try
			{
				// Created at 10000 points, so outline coordinates are large numbers that
				// TTChar2CGmPoint divides by 10000.
				fn = new Font( fontName, 10000.0f, fntstFontStyle );
				hFont = fn.ToHfont();
				hOldFont = SelectObject( graph_hdc, hFont );
				// Zero means GDI could not report the font's ranges, which is treated like an
				// invalid font.
				buf_bytes = GetFontUnicodeRanges( graph_hdc, c_PTR.Zero );
			}
			catch( ArgumentException argEx )
			{
				hasError = true;
				errMsg = "Exception: " + argEx.Message + Environment.NewLine;
			}

			// Registry Font error!!
			if ( buf_bytes == 0 || hasError )
			{
				MessageBoxEx.Show( "폰트를 보관 및 사용할 수 없습니다.!!"
				                 + Environment.NewLine + Environment.NewLine
				                 + "Font Name: '" + fontName + "'" + Environment.NewLine
				                 + "Font Style: '" + fntstFontStyle.ToString() + "'"
				                 + Environment.NewLine
				                 + Environment.NewLine + errMsg
				                 + "TT(TrueType) 폰트를 읙을 수 없습니다."
				                 , "Setting Font File At ARTTEXT"
				                 );

				hasError = false;

				// The fallback family name comes from a decoded resource string. RegistFont picks
				// up the new name through subst.
				subst = ResourceStringDecoder.DecodeString( -17852059 );

				if ( !CheckFontName( subst, fntstFontStyle ) )
				{
					try
					{
						fontName = subst;
						fn = new Font( fontName, 10000.0f, fntstFontStyle );
						hFont = fn.ToHfont();
						hOldFont = SelectObject( graph_hdc, hFont );
						buf_bytes = GetFontUnicodeRanges( graph_hdc, c_PTR.Zero );
					}
					catch( ArgumentException argEx )
					{
						hasError = true;
						errMsg = "Exception: " + argEx.Message + Environment.NewLine;
					}

					if ( buf_bytes == 0 || hasError )
					{
						throw new FileNotFoundException(
							string.Format(
								"폰트를 보관 및 사용할 수 없습니다. Please Set TTF File ({0})",
								fontName
							             )
						                              );
					}
				}
				else
				{
					// The fallback is already loaded, so nothing more is built.
					return; // 이미 등록된 폰트임..
				}
			}

			// read the GLYPHSET of the selected font
			c_PTR _wbuf;
			_wbuf = Marshal.AllocHGlobal( (int)buf_bytes );
			GetFontUnicodeRanges( graph_hdc, _wbuf );

			// GLYPHSET fields: at offset 8 the number of supported glyphs, capped here at 1280,
			// and at 12 the number of ranges.
			uint _wbSz = Math.Min( (uint)Marshal.ReadInt32( _wbuf, 8 ), 1280u );
			uint glusz = (uint)Marshal.ReadInt32( _wbuf, 12 );

			var fnt_font = new Win32.VCF_CHAR[_wbSz];
			uint ikal = 0;
			uint wLow, wHigh, ump;
			int m;

			for ( m = 0; m < glusz; m++ )
			{
				// Ranges start at offset 16, each 4 bytes holding a first code and a count. For
				// example, first 0x20 with count 95 covers 0x20 to 0x7E.
				wLow = (uint)Marshal.ReadInt16( _wbuf, 16 + m * 4 );

				for ( wHigh = wLow + (uint)Marshal.ReadInt16( _wbuf, 18 + m * 4 ) - 1; wLow <= wHigh; wLow++ )
				{
					// the glyph table is limited to _wbSz entries
					if ( ikal >= _wbSz )
					{
						// Ends the outer loop as well once the table is full.
						m = (int)glusz;
						break;
					}
					fnt_font[ikal] = new Win32.VCF_CHAR();
					fnt_font[ikal].CharCode = (char)wLow;
					ikal++;
				}
			}

			ushort pline_cnt = 0, blenc = 0, charWid1 = 0, charWid2 = 0, charHeight = 0;
			ushort[] plinePoints = new ushort[200];
			// Per-glyph scratch buffers: 1000 points and 200 contours.
			Win32.VCF_POINT[] charVer = new Win32.VCF_POINT[SHP_BASE_SIZE];
			uint k;

			for ( m = 0; m < _wbSz; m++ )
			{
				ump = fnt_font[m].CharCode;
				// Argument order: pline_cnt receives the point count and blenc the contour count.
				// Glyphs whose outline cannot be read keep nPL 0 and draw nothing.
				if ( GetFontTTF( graph_hdc, ump, ref hHandle, ref pline_cnt, ref charVer, ref blenc, ref plinePoints, ref charWid1, ref charWid2, ref charHeight ) )
				{
					fnt_font[m].W1 = charWid1;
					fnt_font[m].W2 = charWid2;
					fnt_font[m].H  = charHeight;
					fnt_font[m].nPL = (byte)blenc;
					fnt_font[m].NameLen = 0;

					fnt_font[m].ver  = new Win32.VCF_POINT[pline_cnt];

					for ( k = 0; k < pline_cnt; ++k )
					{
						fnt_font[m].ver[k].x = charVer[k].x;
						fnt_font[m].ver[k].y = charVer[k].y;
						fnt_font[m].ver[k].bFix = charVer[k].bFix;
					}

					fnt_font[m].plineSizes = new ushort[blenc];
					for ( k = 0; k < blenc; ++k )
						fnt_font[m].plineSizes[k] = plinePoints[k];
				}
			}

			// Stored under the family actually loaded, which is the substitute after a fallback.
			DefaultFonts().Add(
				new KeyValuePair<KeyValuePair<c_DSTR, FontStyle>
				                 , Win32.VCF_CHAR[]
				     > (
					new KeyValuePair<c_DSTR, FontStyle>( fontName, fntstFontStyle ),
					fnt_font
					)
				                  );

			// return font's library instanced
			SelectObject( graph_hdc, hOldFont );
			fn.Dispose();
			gr.ReleaseHdc();
			gr.Dispose();

			Marshal.FreeHGlobal( _wbuf );
			Marshal.FreeHGlobal( hHandle );
		}

		#endregion

		#endregion
	}
}
