namespace Calbetro.DocumentConverter
{
    /// <summary>
    /// Names must match file extensions without the dot, because GetInputFormat parses the
    /// extension text into this enum.
    /// </summary>
    public enum InputFormat
    {
        /// <summary>
        /// The default value. It parses from "Undefined" but is rejected by Convert.
        /// </summary>
        Undefined,
        Pdf,

        //XPS Document Format - Microsoft's new open standard for digital paper;
        Xps,
        
        //Plain text format;
        Txt,

        //Common Graphics;
        Bmp,
        Png,
        Jpg,
        Jpe,
        Jif,
        Jfi,
        Jfif,
        Jpeg,

        //Web Vector Graphic format;
        Svg,
        
        //Hypertext Markup Language format;
        Html,

        //Microsoft Word & RTF formats;
        Rtf,
        Doc,
        Docx,

        //Microsoft Excel 97-2007 formats;
        Csv,
        Xls,
        Xlsm,
        Xlsx,
        
        //Microsoft PowerPoint formats;
        Ppt,
        Pptx,
        Pot,
        Potx,
        Pos,
        Posx,

        //MS Project formats;
        Mpx,
        Mpp,
        Mpt,

        //Microsoft Outlook formats;
        Eml,
        Emlx,
        Msg,
        Oft,
        Tnef,

        //Microsoft Visio formats;
        Vsd,
        Vsdx,
        Vss,
        Vst,
        Vsx,
        Vtx,
        Vdw,
        Vdx,
    }
}
