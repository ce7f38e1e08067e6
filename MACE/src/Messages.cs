namespace PRIRETIA.MACE
{
    //===================================================================================================
    //Window messages MACEWnd answers. They lie in the application range (WM_APP = 0x8000 and up),
    //clear of the messages the windowing layer uses itself (0x401-0x405, 0x2000-0x2001, 0x2100-0x2103).
    //===================================================================================================

    /// <summary>
    /// Colour messages: values cross as the UI value times 100.
    /// </summary>
    public class COLOR
    {
        public const int QUERYCONSATURATION   = 0x8100;
        public const int SETCONSATURATION     = 0x8101;
        public const int QUERYGAMMAREDRED     = 0x8102;
        public const int SETGAMMAREDRED       = 0x8103;
        public const int QUERYBRIGHTRED       = 0x8104;
        public const int SETBRIGHTRED         = 0x8105;
        public const int COMMITCOLORSETTINGS  = 0x8106;
        public const int CANCELCOLORSETTINGS  = 0x8107;
    }

    /// <summary>
    /// Display messages: displays cross as the type bits of DisplayLayer.
    /// </summary>
    public class DISPLAY
    {
        public const int QUERYAVAILABLEDISPLAYS = 0x8110;
        public const int QUERYPRIMARYDISPLAY    = 0x8111;
        public const int SETPRIMARYDISPLAY      = 0x8112;
        public const int COMMITDISPLAYSETTINGS  = 0x8113;
        public const int ISDISPLAYDIRTY         = 0x8114;
        public const int GETDISABLED            = 0x8115;
    }

    /// <summary>
    /// Resolution messages: modes cross as ResolutionLayer.ResModes values.
    /// </summary>
    public class RESOLUTION
    {
        public const int ISRESOLUTIONSUPPORTED480P  = 0x8120;
        public const int ISRESOLUTIONSUPPORTED720P  = 0x8121;
        public const int ISRESOLUTIONSUPPORTED1080I = 0x8122;
        public const int ISRESOLUTIONSUPPORTED1080P = 0x8123;
        public const int GETRESOLUTIONMODE          = 0x8124;
        public const int SETRESOLUTIONMODE          = 0x8125;
        public const int REVERTRESOLUTIONMODE       = 0x8126;
        public const int ISRESOLUTIONSTATEDIRTY     = 0x8127;
        public const int ISOVERSCANSUPPORTED        = 0x8128;
        public const int GETOVERSCANITERATIONS      = 0x8129;
        public const int GETCUROVERSCANLEVEL        = 0x812A;
        public const int SETCUROVERSCANLEVEL        = 0x812B;
        public const int ISMODELISTED               = 0x812C;
        public const int SETMODEOPTIMIZED           = 0x812D;
        public const int GETOPTIMIZEDMODE           = 0x812E;
    }
}
