/*
 * Declares the Excel automation types the program drives through COM: workbook collections,
 * workbooks, their sheets, cell ranges and the formatting objects a range hands out, plus the
 * integer constants Excel expects for borders, alignment, paper and save options. Control flows
 * from Workbooks.Add or Open to a Workbook, through its Worksheets collection to a sheet, and from
 * a range to its Font, Interior, Borders and Cells. Each interface is matched to the live COM
 * object by the GUID in its Guid attribute, and calls on the dispatch-only interfaces are routed
 * by DispId rather than by member name. Most values cross the boundary as VARIANTs and come back
 * as object, leaving callers to cast them.
 */
namespace Belrilin.Excel9
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dispatch-only view of a cell range: with InterfaceIsIDispatch every member goes through
    /// IDispatch by its DispId, so changing a DispId calls a different Excel member even if the
    /// name stays the same.
    /// </summary>
    [ComImport, Guid("00020846-0000-0000-C000-000000000046"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Range : IEnumerable
    {
        /// <summary>
        /// AutoFit, Justify and Select each hand back whatever VARIANT Excel returns, unwrapped to
        /// object by the Struct marshalling.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xed)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object AutoFit();
        /// <summary>
        /// LineStyle and Color have no default, so a C# caller that leaves them out sends the
        /// missing-argument marker. Weight falls back to xlThin (2) and ColorIndex to
        /// xlColorIndexAutomatic (-4105) through DefaultParameterValue. For example,
        /// BorderAround(XlLineStyle.xlContinuous) sends line style 1, weight 2 and color index
        /// -4105.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x42b)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object BorderAround([In, Optional, MarshalAs(UnmanagedType.Struct)] object LineStyle, [Optional, In, DefaultParameterValue(XlBorderWeight.xlThin)] XlBorderWeight Weight, [In, Optional, DefaultParameterValue(XlColorIndex.xlColorIndexAutomatic)] XlColorIndex ColorIndex, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Color);
        /// <summary>
        /// Returned as an interface pointer, not a VARIANT, so no cast is needed.
        /// </summary>
        Borders Borders
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x1b3)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Yields a Range again, so the indexer below can be applied to it to reach single cells.
        /// </summary>
        Range Cells
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xee)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Getter and setter share DispId 0xf2; a number assigned here is boxed into a VARIANT on
        /// the way in.
        /// </summary>
        object ColumnWidth
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xf2)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xf2)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
        /// <summary>
        /// DispId 0 is the COM default member, and IndexerName names the indexer _Default. Both
        /// indices are optional VARIANTs taken relative to the range, so Cells[2, 3] on a sheet
        /// addresses row 2, column 3. The getter returns object, which callers cast before using it
        /// as a range.
        /// </summary>
        [IndexerName("_Default")]
        object this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object RowIndex, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ColumnIndex]
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0)]
            [param: In, Optional, MarshalAs(UnmanagedType.Struct)]
            set;
        }
        /// <summary>
        /// Spans the whole columns touched by this range, so ColumnWidth or AutoFit on it applies
        /// to full columns.
        /// </summary>
        Range EntireColumn
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xf6)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Setting Bold, Size or Color on the returned Font or Interior changes the range directly,
        /// with no assignment back needed.
        /// </summary>
        Font Font
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x92)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Height, Left, Top and Width are read-only here and come back as VARIANTs holding
        /// measurements in points.
        /// </summary>
        object Height
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x7b)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        /// <summary>
        /// Takes an XlHAlign value boxed as object, such as xlHAlignCenter (-4108).
        /// </summary>
        object HorizontalAlignment
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x88)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x88)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
        Interior Interior
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x81)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x1ef)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Justify();
        object Left
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x7f)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        /// <summary>
        /// Setting true merges the range's cells into one.
        /// </summary>
        object MergeCells
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xd0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xd0)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
        /// <summary>
        /// Format codes travel as strings inside the VARIANT.
        /// </summary>
        object NumberFormat
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xc1)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xc1)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xeb)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Select();
        object ShrinkToFit
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xd1)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xd1)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
        object Top
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x7e)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        /// <summary>
        /// Value2 skips the date and currency conversions Excel applies to Value, so date cells
        /// read back as serial-number doubles. Assigning a two-dimensional object array to a
        /// multi-cell range writes every cell in one call.
        /// </summary>
        object Value2
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x56c)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x56c)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
        /// <summary>
        /// Expects XlVAlign values; its center constant shares -4108 with XlHAlign.xlHAlignCenter.
        /// </summary>
        object VerticalAlignment
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x89)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x89)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
        object Width
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x7a)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        /// <summary>
        /// Takes a boolean VARIANT; true lets cell text wrap onto extra lines.
        /// </summary>
        object WrapText
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x114)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x114)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }

    /// <summary>
    /// No InterfaceType is given, so the runtime treats this as a dual interface rather than
    /// dispatch-only.
    /// </summary>
    [Guid("000208D7-0000-0000-C000-000000000046"), ComImport, TypeIdentifier]
    public interface Sheets : IEnumerable
    {
        /// <summary>
        /// LCIDConversion(4) makes the runtime insert the locale ID as unmanaged parameter 4, after
        /// Before, After, Count and Type, so managed callers supply only those four. The new sheet
        /// comes back as a raw IDispatch object that callers cast.
        /// </summary>
        [LCIDConversion(4), DispId(0xb5)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Add([In, Optional, MarshalAs(UnmanagedType.Struct)] object Before, [In, Optional, MarshalAs(UnmanagedType.Struct)] object After, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Count, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Type);
        int Count
        {
            [DispId(0x76)]
            get;
        }
        /// <summary>
        /// DispId -4 is the standard DISPID_NEWENUM. The custom marshaler wraps the IEnumVARIANT
        /// that Excel returns in an IEnumerator, so foreach works over the sheets.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
        /// <summary>
        /// The VARIANT index accepts a 1-based position or a sheet name; the item comes back as
        /// IDispatch and must be cast.
        /// </summary>
        [IndexerName("_Default")]
        object this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }

    /// <summary>
    /// DefaultMember marks _Default as the member that reflection-based default access uses.
    /// </summary>
    [ComImport, TypeIdentifier, DefaultMember("_Default"), Guid("00024405-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface VPageBreaks : IEnumerable
    {
        /// <summary>
        /// Before is marshalled as IDispatch, so a Range must be passed. Excel inserts the break to
        /// the left of that range and returns the new VPageBreak.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(0xb5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        VPageBreak Add([In, MarshalAs(UnmanagedType.IDispatch)] object Before);
    }

    [ComImport, Guid("000208DB-0000-0000-C000-000000000046"), DefaultMember("_Default"), TypeIdentifier]
    public interface Workbooks : IEnumerable
    {
        /// <summary>
        /// LCIDConversion(1) appends the locale after Template. Omitting Template gives a default
        /// new workbook, while an XlWBATemplate value such as xlWBATWorksheet (-4167) creates one
        /// holding a single sheet of that kind.
        /// </summary>
        [LCIDConversion(1), DispId(0xb5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Add([Optional, MarshalAs(UnmanagedType.Struct), In] object Template);
        /// <summary>
        /// LCIDConversion(0) makes the locale the only unmanaged argument; this closes every
        /// workbook open in the application.
        /// </summary>
        [LCIDConversion(0), DispId(0x115)]
        void Close();
        /// <summary>
        /// There are thirteen managed parameters, Filename plus twelve optional ones, so
        /// LCIDConversion(13) places the locale ID last. Only Filename is required; each omitted
        /// argument reaches Excel as the missing marker and takes Excel's own default.
        /// </summary>
        [DispId(0x2aa), LCIDConversion(13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Open([MarshalAs(UnmanagedType.BStr), In] string Filename, [Optional, In, MarshalAs(UnmanagedType.Struct)] object UpdateLinks, [MarshalAs(UnmanagedType.Struct), In, Optional] object ReadOnly, [Optional, MarshalAs(UnmanagedType.Struct), In] object Format, [Optional, In, MarshalAs(UnmanagedType.Struct)] object Password, [Optional, MarshalAs(UnmanagedType.Struct), In] object WriteResPassword, [MarshalAs(UnmanagedType.Struct), Optional, In] object IgnoreReadOnlyRecommended, [MarshalAs(UnmanagedType.Struct), In, Optional] object Origin, [Optional, MarshalAs(UnmanagedType.Struct), In] object Delimiter, [Optional, In, MarshalAs(UnmanagedType.Struct)] object Editable, [Optional, In, MarshalAs(UnmanagedType.Struct)] object Notify, [MarshalAs(UnmanagedType.Struct), In, Optional] object Converter, [Optional, In, MarshalAs(UnmanagedType.Struct)] object AddToMru);
    }

    /// <summary>
    /// Enum values reach Excel as plain integers, so each must equal Excel's constant. The
    /// TypeIdentifier scope and name make the enum equivalent to any type declared with the same
    /// pair. Values do not rank by thickness: xlMedium is -4138 while xlThin and xlThick are 2 and
    /// 4, so numeric comparison does not order weights.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-C000-000000000046", "Belrilin.Excel9.XlBorderWeight")]
    public enum XlBorderWeight
    {
        xlHairline = 1,
        xlMedium = -4138,
        xlThick = 4,
        xlThin = 2
    }

    [TypeIdentifier("00020813-0000-0000-C000-000000000046", "Belrilin.Excel9.XlColorIndex")]
    public enum XlColorIndex
    {
        xlColorIndexAutomatic = -4105,
        /// <summary>
        /// Shares -4142 with XlLineStyle.xlLineStyleNone.
        /// </summary>
        xlColorIndexNone = -4142
    }

    [TypeIdentifier("00020813-0000-0000-C000-000000000046", "Belrilin.Excel9.XlHAlign")]
    public enum XlHAlign
    {
        xlHAlignCenter = -4108,
        xlHAlignCenterAcrossSelection = 7,
        xlHAlignDistributed = -4117,
        xlHAlignFill = 5,
        xlHAlignGeneral = 1,
        xlHAlignJustify = -4130,
        xlHAlignLeft = -4131,
        xlHAlignRight = -4152
    }

    [TypeIdentifier("00020813-0000-0000-C000-000000000046", "Belrilin.Excel9.XlLineStyle")]
    public enum XlLineStyle
    {
        /// <summary>
        /// Passed to BorderAround's object-typed LineStyle, so it is boxed first.
        /// </summary>
        xlContinuous = 1,
        xlDash = -4115,
        xlDashDot = 4,
        xlDashDotDot = 5,
        xlDot = -4118,
        xlDouble = -4119,
        xlSlantDashDot = 13,
        xlLineStyleNone = -4142
    }

    [TypeIdentifier("00020813-0000-0000-C000-000000000046", "Belrilin.Excel9.XlOrder")]
    public enum XlOrder
    {
        xlDownThenOver = 1,
        xlOverThenDown = 2
    }

    [TypeIdentifier("00020813-0000-0000-C000-000000000046", "Belrilin.Excel9.XlPageOrientation")]
    public enum XlPageOrientation
    {
        xlLandscape = 2,
        xlPortrait = 1
    }

    /// <summary>
    /// Members mix hex and decimal. xlPaperEnvelope10 = 20 is 0x14, between xlPaperEnvelope9 (0x13)
    /// and xlPaperEnvelope11 (0x15), and xlPaperFanfoldStdGerman = 40 is 0x28, between 0x27 and
    /// 0x29.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-C000-000000000046", "Belrilin.Excel9.XlPaperSize")]
    public enum XlPaperSize
    {
        xlPaper10x14 = 0x10,
        xlPaper11x17 = 0x11,
        xlPaperA3 = 8,
        xlPaperA4 = 9,
        xlPaperA4Small = 10,
        xlPaperA5 = 11,
        xlPaperB4 = 12,
        xlPaperB5 = 13,
        xlPaperCsheet = 0x18,
        xlPaperDsheet = 0x19,
        xlPaperEnvelope10 = 20,
        xlPaperEnvelope11 = 0x15,
        xlPaperEnvelope12 = 0x16,
        xlPaperEnvelope14 = 0x17,
        xlPaperEnvelope9 = 0x13,
        xlPaperEnvelopeB4 = 0x21,
        xlPaperEnvelopeB5 = 0x22,
        xlPaperEnvelopeB6 = 0x23,
        xlPaperEnvelopeC3 = 0x1d,
        xlPaperEnvelopeC4 = 0x1e,
        xlPaperEnvelopeC5 = 0x1c,
        xlPaperEnvelopeC6 = 0x1f,
        xlPaperEnvelopeC65 = 0x20,
        xlPaperEnvelopeDL = 0x1b,
        xlPaperEnvelopeItaly = 0x24,
        xlPaperEnvelopeMonarch = 0x25,
        xlPaperEnvelopePersonal = 0x26,
        xlPaperEsheet = 0x1a,
        xlPaperExecutive = 7,
        xlPaperFanfoldLegalGerman = 0x29,
        xlPaperFanfoldStdGerman = 40,
        xlPaperFanfoldUS = 0x27,
        xlPaperFolio = 14,
        xlPaperLedger = 4,
        xlPaperLegal = 5,
        xlPaperLetter = 1,
        xlPaperLetterSmall = 2,
        xlPaperNote = 0x12,
        xlPaperQuarto = 15,
        xlPaperStatement = 6,
        xlPaperTabloid = 3,
        /// <summary>
        /// 0x100 is 256, well outside the 1 to 0x29 run of the other sizes.
        /// </summary>
        xlPaperUser = 0x100
    }

    /// <summary>
    /// Serves as the type of SaveAs's AccessMode, which defaults to xlNoChange (1) when omitted.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-C000-000000000046", "Belrilin.Excel9.XlSaveAsAccessMode")]
    public enum XlSaveAsAccessMode
    {
        xlExclusive = 3,
        xlNoChange = 1,
        xlShared = 2
    }

    [TypeIdentifier("00020813-0000-0000-C000-000000000046", "Belrilin.Excel9.XlVAlign")]
    public enum XlVAlign
    {
        xlVAlignBottom = -4107,
        xlVAlignCenter = -4108,
        xlVAlignDistributed = -4117,
        xlVAlignJustify = -4130,
        xlVAlignTop = -4160
    }

    /// <summary>
    /// Passed as the Template argument of Workbooks.Add.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-C000-000000000046", "Belrilin.Excel9.XlWBATemplate")]
    public enum XlWBATemplate
    {
        xlWBATChart = -4109,
        xlWBATExcel4IntlMacroSheet = 4,
        xlWBATExcel4MacroSheet = 3,
        xlWBATWorksheet = -4167
    }

    /// <summary>
    /// Workbook derives from this with no members of its own, so Close, SaveAs and Worksheets on a
    /// Workbook come from here.
    /// </summary>
    [Guid("000208DA-0000-0000-C000-000000000046"), ComImport, TypeIdentifier]
    public interface _Workbook
    {
        /// <summary>
        /// LCIDConversion(3) appends the locale after the three optional arguments. Passing
        /// SaveChanges as false discards edits without a prompt, while omitting it leaves Excel to
        /// ask when there are unsaved changes.
        /// </summary>
        [LCIDConversion(3), DispId(0x115)]
        void Close([Optional, In, MarshalAs(UnmanagedType.Struct)] object SaveChanges, [MarshalAs(UnmanagedType.Struct), In, Optional] object Filename, [Optional, In, MarshalAs(UnmanagedType.Struct)] object RouteWorkbook);
        /// <summary>
        /// There are eleven managed parameters, so LCIDConversion(11) adds the locale last.
        /// AccessMode is the only typed parameter, with a default of xlNoChange; the rest are
        /// optional VARIANTs.
        /// </summary>
        [LCIDConversion(11), DispId(0x11c)]
        void SaveAs([Optional, In, MarshalAs(UnmanagedType.Struct)] object Filename, [MarshalAs(UnmanagedType.Struct), Optional, In] object FileFormat, [Optional, MarshalAs(UnmanagedType.Struct), In] object Password, [MarshalAs(UnmanagedType.Struct), In, Optional] object WriteResPassword, [MarshalAs(UnmanagedType.Struct), Optional, In] object ReadOnlyRecommended, [MarshalAs(UnmanagedType.Struct), Optional, In] object CreateBackup, [Optional, In, DefaultParameterValue(XlSaveAsAccessMode.xlNoChange)] XlSaveAsAccessMode AccessMode, [Optional, In, MarshalAs(UnmanagedType.Struct)] object ConflictResolution, [MarshalAs(UnmanagedType.Struct), Optional, In] object AddToMru, [MarshalAs(UnmanagedType.Struct), In, Optional] object TextCodepage, [Optional, MarshalAs(UnmanagedType.Struct), In] object TextVisualLayout);
        /// <summary>
        /// Returns the Sheets collection, the route to individual sheets.
        /// </summary>
        Sheets Worksheets
        {
            [DispId(0x1ee)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// Declares no members of its own and serves as the typed handle that Range.Borders returns.
    /// </summary>
    [ComImport, Guid("00020855-0000-0000-C000-000000000046"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Borders : IEnumerable
    {
    }

    /// <summary>
    /// Bold takes a boolean, Name a font name string and Size a number in points, each wrapped in a
    /// VARIANT.
    /// </summary>
    [ComImport, Guid("0002084D-0000-0000-C000-000000000046"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Font
    {
        object Bold
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x60)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x60)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
        object Name
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x6e)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x6e)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
        object Size
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x68)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x68)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }

    /// <summary>
    /// Color is a VARIANT holding an RGB value packed as red + green*256 + blue*65536, so pure red
    /// is 255 and pure blue is 16711680.
    /// </summary>
    [ComImport, Guid("00020870-0000-0000-C000-000000000046"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Interior
    {
        object Color
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x63)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x63)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }

    /// <summary>
    /// Returned by VPageBreaks.Add and declares no members.
    /// </summary>
    [ComImport, Guid("00024402-0000-0000-C000-000000000046"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface VPageBreak
    {
    }

    /// <summary>
    /// This is what Workbooks.Add and Open return; every member comes from _Workbook.
    /// </summary>
    [ComImport, Guid("00020819-0000-0000-C000-000000000046"), CompilerGenerated, TypeIdentifier]
    public interface Workbook : _Workbook
    {
    }
}
