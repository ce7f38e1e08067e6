using System;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Collections;
using System.Windows.Forms;
using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.CLI.Caste.Graphics.Shared;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;
using PRIRETIA.ACE.LOG.Foundation;

namespace PRIRETIA.MACE
{
    //===================================================================================================
    //Display Layer class
    //===================================================================================================
    public class DisplayLayer : BaseLayer, IObserveCasteValueUpdated
    {
        /// <summary>
        /// Bit values match the type bits used by getDispStatus, getAvailDisplays and
        /// getDisabledDisplays; 0x01 stands for a Generic display.
        /// </summary>
        public const int    CRT  = 0x02;
        public const int    TV   = 0x04;
        public const int    CV   = 0x08;
        public const int    DFP  = 0x10;
        public const int    LCD  = 0x20;

        //Private members
        private SGraphicsAdapter    m_GraphicAdapt = null;

        /// <summary>
        /// Set by setPrimDisp and cleared when a caste update arrives.
        /// </summary>
        bool                        m_bIsDirty;
        
        //Use to simplify referencing the controllers of available display array
        enum ContList
        {
            NONE,
            FIRST,
            SECOND
        };
        /// <summary>
        /// Picks which controller list in the mapping the query and set methods act on.
        /// </summary>
        ContList                    m_ActiveController;
        NotifyCaste                 notifyCasteValueUpdated;

        //=============================================== 
        //Display Layer Constructor
        //=============================================== 
        public DisplayLayer(IComponent runtime) :
        base(runtime)
        {
            m_ActiveController = ContList.NONE;

            //We want to catch our caste changes immediately
            notifyCasteValueUpdated = new NotifyCaste(new CasteValueUpdated(this).NotifyCasteValueUpdated);
            // Subscribing in the constructor means this layer holds a handler on the caste until
            // Disconnect is called; the finalizer also calls Disconnect.
            m_SGraphicCaste.iCaste.CasteValueUpdated += notifyCasteValueUpdated;

            // Refresh must run after subscribing so m_GraphicAdapt and m_ActiveController are set
            // before any query method runs.
            Refresh();

            // Cleared after Refresh so building the layer never counts as a change.
            m_bIsDirty = false;

        }

        //=============================================== 
        //Display Layer Destructor
        //=============================================== 
        ~DisplayLayer() 
        { 
            this.Disconnect(); 
        }

        //=============================================== 
        //Refresh current display data
        //=============================================== 
        protected void Refresh()
        {
            //Determine Active Controller
            IGraphicsCaste iGraphic = m_SGraphicCaste.iCaste as IGraphicsCaste;
            // Always works against the adapter that is primary at refresh time; a later caste
            // update re-runs this.
            m_GraphicAdapt = iGraphic.GetSAdapter(iGraphic.GetPrimary())
                                        as SGraphicsAdapter;

            // The first controller wins if both hold displays; NONE makes setPrimDisp and
            // getDispStatus return 0.
            if (m_GraphicAdapt.displaysManagerInfo.mapping.Control.C.FirstController.Count > 0)
                m_ActiveController = ContList.FIRST;
            else if (m_GraphicAdapt.displaysManagerInfo.mapping.Control.C.SecondController.Count > 0)
                m_ActiveController = ContList.SECOND;
            else
                m_ActiveController = ContList.NONE;
        }


        //=============================================== 
        //Methods 
        //=============================================== 

        //=========================================================================
        //Method to Set primary display: 
        //input:
        //  iDispBit - 1, Generic display (Hydravision OFF)
        //             2, CRT 
        //             4, TV
        //             8, CV
        //             16, DFP
        //             32, LCD
        //
        //return: 0, if the display cannot be SET
        //        1 , is the display SET
        //=========================================================================
        public int setPrimDisp(int iDispBit)
        {

            // With no active controller there is no mapping list to rewrite.
            if (m_ActiveController == ContList.NONE)
                return (0);

            // Marked dirty on every call that passes this check, even when no display ends up
            // being set.
            m_bIsDirty = true;

            int     bRet = 0;
            int     eDispType = DisplayType.Generic;
   
            //Get the bit info            
            if ((iDispBit & CRT) == CRT)
                eDispType = DisplayType.CRT;
            else if ((iDispBit & TV) == TV)
                eDispType = DisplayType.TV;
            else if ((iDispBit & CV) == CV)
                eDispType = DisplayType.CV;
            else if ((iDispBit & DFP) == DFP)
                eDispType = DisplayType.DFP;
            else if ((iDispBit & LCD) == LCD)
                eDispType = DisplayType.LCD;

            //Return if we do not know the type
            if (eDispType == DisplayType.Generic)
                return (0);
            

            DisplaysManagerInfo     dispManInfo = m_GraphicAdapt.displaysManagerInfo;

            //We got some query info..Look whats connected
            foreach (DISPLAYINFO dispinfo in dispManInfo.availableDisplays)
            {
                int     iDisplayType = dispinfo.displayShowType;

                    // Only enabled displays with adapterIndex -1 and the requested type are
                    // considered; the first match decides the result.
                    if (dispinfo.displayStatus && (dispinfo.adapterIndex == -1)
                     && (iDisplayType == eDispType))
                    {
                        //
                        //Is this target display allowed for controller switch, swap or add
                        //
                        if (!isSwapOrAddAllowed(dispinfo.displayIndex))
                            break;

                        
                        //Set the mapping
                        m_GraphicAdapt.displaysManagerInfo.mapping.Control.L = 
                            m_GraphicAdapt.displaysManagerInfo.mapping.Control.T; 
                        
                       //Prefered Memory Displays
                        if (m_ActiveController == ContList.FIRST) 
                        {
                            m_GraphicAdapt.displaysManagerInfo.mapping.Control.L.FirstController.Clear();
                            m_GraphicAdapt.displaysManagerInfo.mapping.Control.L.FirstController.Add(dispinfo.displayIndex);
                        }
                        //Secondary Controller
                        else if (m_ActiveController == ContList.SECOND)
                        {
                            m_GraphicAdapt.displaysManagerInfo.mapping.Control.L.SecondController.Clear();
                            m_GraphicAdapt.displaysManagerInfo.mapping.Control.L.SecondController.Add(dispinfo.displayIndex);
                        }
                        
                        //Apply the Settings
                        m_GraphicAdapt.displaysManagerInfo.mapping.Control.T = 
                            m_GraphicAdapt.displaysManagerInfo.mapping.Control.L;

                        //
                        //set and commit adapter (primary display)
                        //
                        m_GraphicAdapt.iAdapter.Put(m_GraphicAdapt);
                        // The adapter must be put before Apply so the committed state includes the
                        // new mapping.
                        m_SGraphicCaste.iComponent.Apply(true, false);

                        
                        // 1 is returned only after the mapping has been put and applied.
                        bRet = 1;
                        break;
                    }
            }
            
            return (bRet);
        }



        //******************************************************************
        //Return Primary Display Status as bits shown combined with OR
        //Finterpreted as follows:
        //  - shiftByte1: byte 1 hold availability info
        //  00000001    Generic display (Hydravision OFF)
        //  00000010    CRT
        //  00000100    DTV
        //  00001000    CV
        //  00010000    DFP
        //  00100000    LCD
        //******************************************************************
        public int getDispStatus()
        {
            int     Ret = 0x00;

            if (m_ActiveController == ContList.NONE)
                return (0);

            DisplaysManagerInfo     dispManInfo = m_GraphicAdapt.displaysManagerInfo;
            DISPLAYINFO[]           dispList = dispManInfo.availableDisplays;
            IList                   actList;
            
            // Any non-FIRST controller reads the second list; NONE was already excluded.
            if (m_ActiveController == ContList.FIRST)
                actList = m_GraphicAdapt.displaysManagerInfo.mapping.Control.C.FirstController;
            else
                actList = m_GraphicAdapt.displaysManagerInfo.mapping.Control.C.SecondController;

            // Each mapped display index is matched against the available list, and its type bit is
            // ORed in, so two displays of one type still set a single bit.
            for (int x = 0, iMaxLen = actList.Count; x < iMaxLen; x++)
            {
                for (int y = 0; y < dispList.Length; y++)
                {
                    DISPLAYINFO     dispinfo = dispList[y];
                    // The mapping lists are read through the untyped IList; their items are unboxed as int
                    // here.
                    int             dispIdx = (int) actList[x];
                    
                    if (dispinfo.displayIndex == dispIdx)
                    {

                        if (DisplayType.Generic == dispinfo.displayShowType)
                            Ret |= 0x01;
                        else if (DisplayType.CRT == dispinfo.displayShowType)
                            Ret |= CRT;
                        else if (DisplayType.TV == dispinfo.displayShowType)
                            Ret |= TV;
                        else if (DisplayType.CV == dispinfo.displayShowType)
                            Ret |= CV;
                        else if (DisplayType.DFP == dispinfo.displayShowType)
                            Ret |= DFP;
                        else if (DisplayType.LCD == dispinfo.displayShowType)
                            Ret |= LCD;
                    
                    }
                }
            }

            return (Ret);
            
        }

            
        //******************************************************************
        //Return Enabled Displays as bits shown combined with OR
        //Finterpreted as follows:
        //  - shiftByte1: byte 1 hold availability info
        //  00000001    Generic display (Hydravision OFF)
        //  00000010    CRT
        //  00000100    DTV
        //  00001000    CV
        //  00010000    DFP
        //  00100000    LCD
        //******************************************************************
        public int getAvailDisplays()
        {
            int     Ret = 0x00;

            DisplaysManagerInfo     dispManInfo = m_GraphicAdapt.displaysManagerInfo;
            
            foreach (DISPLAYINFO dispinfo in dispManInfo.availableDisplays)
            {
                //
                //Use only that is enabled and 
                //is off of the primary display adapter
                //
                if (dispinfo.displayStatus && (dispinfo.adapterIndex == -1)
                || ((dispinfo.controllerIndex == 0) || (dispinfo.controllerIndex == 1)))
                {
                    if (DisplayType.Generic == dispinfo.displayShowType)
                        Ret |= 0x01;
                    else if (DisplayType.CRT == dispinfo.displayShowType)
                        Ret |= CRT;
                    else if (DisplayType.TV == dispinfo.displayShowType)
                        Ret |= TV;
                    else if (DisplayType.CV == dispinfo.displayShowType)
                        Ret |= CV;
                    else if (DisplayType.DFP == dispinfo.displayShowType)
                        Ret |= DFP;
                    else if (DisplayType.LCD == dispinfo.displayShowType)
                        Ret |= LCD;
                }
            }

            return (Ret);
        }



        //******************************************************************
        //Return Disabled Displays as bits shown combined with OR
        //Finterpreted as follows:
        //  - shiftByte1: byte 1 hold availability info
        //  00000001    Generic display (Hydravision OFF)
        //  00000010    CRT
        //  00000100    DTV
        //  00001000    CV
        //  00010000    DFP
        //  00100000    LCD
        //******************************************************************
        public int getDisabledDisplays()
        {
            int     Ret = 0x00;

            DisplaysManagerInfo     dispManInfo = m_GraphicAdapt.displaysManagerInfo;
            
            foreach (DISPLAYINFO dispinfo in dispManInfo.availableDisplays)
            {
                //
                //Use only that is enabled and 
                //is off of the primary display adapter
                //
                if (dispinfo.displayStatus && (dispinfo.adapterIndex == -1)
                || ((dispinfo.controllerIndex == 0) || (dispinfo.controllerIndex == 1)))
                {
                    //
                    //First search all t available lists and see
                    //if can be added w/o swapping or switching controllers
                    //
                    if (!isSwapOrAddAllowed(dispinfo.displayIndex))
                    {
                        if (DisplayType.Generic == dispinfo.displayShowType)
                            Ret |= 0x01;
                        else if (DisplayType.CRT == dispinfo.displayShowType)
                            Ret |= CRT;
                        else if (DisplayType.TV == dispinfo.displayShowType)
                            Ret |= TV;
                        else if (DisplayType.CV == dispinfo.displayShowType)
                            Ret |= CV;
                        else if (DisplayType.DFP == dispinfo.displayShowType)
                            Ret |= DFP;
                        else if (DisplayType.LCD == dispinfo.displayShowType)
                            Ret |= LCD;
                    }
                }
            }

            return (Ret);
        }



        //******************************************************************
        //Are there any changes?
        //******************************************************************
        public bool isDirty()
        { 
            return (m_bIsDirty); 
        }



        //******************************************************************
        //Public Disconnect
        //******************************************************************
        public void Disconnect() 
        { 
            // The guard lets Disconnect run twice, for example from an explicit call and then from
            // the finalizer.
            if (m_SGraphicCaste != null)
                m_SGraphicCaste.iCaste.CasteValueUpdated -= notifyCasteValueUpdated; 

            notifyCasteValueUpdated = null;
        }
        
        
        //******************************************************************
        //Is there something to swap or is there a controller to switch
        //
        //  - do we have Clone, Extended or Stretch settings turned on 
        //  or
        //  - do we have extended modes in the switchable modes
        //******************************************************************
        private bool isSwapOrAddAllowed(int   targetDisplayIndex)
        {
            bool    bRet = false;
            
            // Without clone, stretch or extended support nothing can be swapped, so the answer is
            // false.
            if (m_GraphicAdapt.displaysManagerCloneSupported ||
                m_GraphicAdapt.displaysManagerStretchSupported ||
                m_GraphicAdapt.displaysManagerExtendedSupported)
            {
                ArrayList[]     listArr = null;
                
                //First find the display in the switch available lists
                //look at all the cotrollers available displays list
                //if there is a display that can be replaced it is ok
                if (m_ActiveController == ContList.FIRST)
                    listArr = m_GraphicAdapt.displaysManagerInfo.firstControllerList;
                else
                    listArr = m_GraphicAdapt.displaysManagerInfo.secondControllerList;

                //
                //now we have the controller list search
                //through all of its items
                //
                foreach (ArrayList listItem in listArr)
                {
                    //
                    //this controller list item has only one display
                    //which is not the current controller and must
                    //be cloned as first controller
                    //
                    if ((listItem.Count == 1) && ((int) listItem[0] == targetDisplayIndex))
                    {      
                        bRet = true;
                        break;
                    }
                }
            }

            return (bRet);
        }
        
        
        #region IObserveCasteValueUpdated Members

        public void NotifyeeCasteValueUpdated(SCaste newSCaste)
        {
            if (newSCaste == null) return;

            // Any caste notification clears the dirty flag, even when the new caste is not newer.
            m_bIsDirty = false;

            if (newSCaste.isNewerThan(m_SGraphicCaste))
            {
                // The layer's data is replaced only by a newer caste, then recomputed by Refresh.
                this.m_SGraphicCaste = newSCaste as SGraphicsCaste;

                //Refresh our local data with what is new
                this.Refresh();
            }
        }
        
        #endregion

    }
    
    
    //===================================================================================================
    //Mace class
    //===================================================================================================
    public class MACEWnd : Form
    {
        #region Static constructor
        /// <summary>
        /// This static constructor sets the current directory to the directory that contains the module
        /// </summary>
        static MACEWnd()
        {
            // Change current directory to executable directory
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        #endregion

 
        #region Private members
        private System.ComponentModel.Container components = null;

        //----------------------------------
        //      Layers
        //----------------------------------
        private DisplayLayer                m_Display = null;
        private ColourLayer                 m_Colour = null;
        private ResolutionLayer             m_Resolution = null;

        
        //----------------------------------
        //      Text box
        //----------------------------------
        private System.Windows.Forms.RichTextBox m_TextBox;


        //----------------------------------
        //      ACE Runtime interface
        //----------------------------------
        private IComponent  m_Runtime = null;

        #endregion



        #region MACEWnd Construction / Destruction / Initialization

        //===============================================
        //MACEWnd constructor
        //===============================================
        public MACEWnd(ref bool bRuntime)
        {
            InitializeComponent();

            //
            //Initalize our connections
            //
            bRuntime = false;

            //
            //Will timeout after 1 mins of no connection
            //
            DateTime    dtStart = DateTime.Now;
            // Polls every 500 ms until the runtime object is reachable; bRuntime stays false if
            // the loop gives up.
            while (m_Runtime == null)
            {
                //
                //Now get the room & graphics caste
                //
                m_Runtime = Services.ConnectToObject("Runtime") as IComponent;

                //
                //connection not obtained yet
                //
                if (m_Runtime == null)
                {
                    //
                    //check wait time
                    //
                    DateTime    dtCurrent = DateTime.Now;
                    // TimeSpan.Minutes is the whole-minute component, so this trips once at least
                    // 60 seconds have passed since dtStart, which gives roughly 120 connection
                    // attempts.
                    if ((dtCurrent - dtStart).Minutes > 0)
                        return;

                    System.Threading.Thread.Sleep(500);
                    continue;
                }
            }

            //
            //Final check against locat variable
            //
            if (m_Runtime == null)
                return;
                
            //
            //Successfull connect
            //
            bRuntime = true;

            //
            //Activate our layers
            //
            m_Display = new DisplayLayer(m_Runtime) ;
            m_Colour = new ColourLayer(m_Runtime) ;
            // The resolution layer takes the display layer and the text box, so m_Display must be
            // built before m_Resolution.
            m_Resolution = new ResolutionLayer(m_Runtime, m_Display,
                                    m_TextBox);
        }

        //---------------------------------------------------------
        //MACE Dispose method
        //---------------------------------------------------------
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
                // The layers leave the runtime's notices (and the colour layer's timer stops).
                if( m_Display != null )
                    m_Display.Disconnect();
                if( m_Colour != null )
                    m_Colour.Disconnect();
                if( m_Resolution != null )
                    m_Resolution.Disconnect();
            }
            base.Dispose( disposing );
        }

        //---------------------------------------------------------
        //to catch or override the message events from J#.NET
        //Called by CLR
        //---------------------------------------------------------
        protected override void WndProc(ref Message m)
        {
            #region Message handler

            switch(m.Msg)
            {
                #region Color
                 
                //
                // ***** COLOR WND_MSG *****
                //
                case COLOR.QUERYCONSATURATION :
                    // Colour values cross the message boundary as integers scaled by 100, so a
                    // contrast of 1.25 is returned as 125 and the fractional part past two digits
                    // is truncated.
                    m.Result = new IntPtr((int) (m_Colour.getContrast()*100));
                    break;

                case COLOR.SETCONSATURATION :
                    // WParam carries the value times 100; a WParam of 150 becomes 1.5f before it
                    // is handed to the colour layer.
                    m.Result = new IntPtr(m_Colour.setContrast((int) m.WParam/100f));
                    break;

                
                case COLOR.QUERYGAMMAREDRED :
                    m.Result = new IntPtr((int) (m_Colour.getGamma()*100));
                    break;

                case COLOR.SETGAMMAREDRED :
                    m.Result = new IntPtr(m_Colour.setGamma((int) m.WParam/100f));
                    break;

                case COLOR.QUERYBRIGHTRED :
                    m.Result = new IntPtr((int) (m_Colour.getBrightness()*100));
                    break;

                case COLOR.SETBRIGHTRED :
                    m.Result = new IntPtr(m_Colour.setBrightness((int) m.WParam/100f));
                    break;

                // Commit and cancel always report 1; the colour layer's outcome is not passed
                // back.
                case COLOR.COMMITCOLORSETTINGS :
                    m_Colour.Apply();
                    m.Result = new System.IntPtr(1);
                    break;
                    
                case COLOR.CANCELCOLORSETTINGS :
                    m_Colour.Cancel();
                    m.Result = new System.IntPtr(1);
                    break;

                #endregion 

                #region Display
                
                //
                // ***** DISPLAY WND_MSG *****
                //
                case DISPLAY.QUERYAVAILABLEDISPLAYS :
                    // Return the enabled displays
                    m.Result = new System.IntPtr( m_Display.getAvailDisplays());
                    break;

                case DISPLAY.QUERYPRIMARYDISPLAY :
                    // Return the display status 
                    m.Result = new System.IntPtr( m_Display.getDispStatus());
                    break;

                case DISPLAY.SETPRIMARYDISPLAY :
                    // Set the primary display return if en/ represents pointed display
                    m.Result = new System.IntPtr(m_Display.setPrimDisp((int) m.WParam));
                    break;
                
                // Acknowledged with 1 without touching the display layer.
                case DISPLAY.COMMITDISPLAYSETTINGS :
                    //
                    // ***** currently not used *****
                    //
                    m.Result = new System.IntPtr(1);
                    break;

                case DISPLAY.ISDISPLAYDIRTY :
                    // ***** currently not used *****
                    //Return TRUE if the last Apply or Ok resulted in setting a new display
                    m.Result = new System.IntPtr((m_Display.isDirty() ? 1 : 0));
                    break;

                case DISPLAY.GETDISABLED :
                    // Return the display status 
                    m.Result = new System.IntPtr(m_Display.getDisabledDisplays());
                    break;



                #endregion



                #region Resolution
                //
                // ***** RESOLUTION WND_MSG *****
                //
                
                //When a resolution is selected by a user. We will only 
                //check to see if that mode is supported by TV aspect.
                //MODE480P
                case RESOLUTION.ISRESOLUTIONSUPPORTED480P :
                    m.Result = new IntPtr(m_Resolution.IsModeSupported(ResolutionLayer.ResModes.MODE480P)?1:0);
                    break;

                //
                //MODE720P
                //
                case RESOLUTION.ISRESOLUTIONSUPPORTED720P :
                    m.Result = new IntPtr(m_Resolution.IsModeSupported(ResolutionLayer.ResModes.MODE720P)?1:0);
                    break;

                //
                //MODE1080I
                //
                case RESOLUTION.ISRESOLUTIONSUPPORTED1080I :
    
                    m.Result = new IntPtr(m_Resolution.IsModeSupported(ResolutionLayer.ResModes.MODE1080I)?1:0);
                    break;

                //
                //MODE1080P
                //
                case RESOLUTION.ISRESOLUTIONSUPPORTED1080P :
                    m.Result = new IntPtr(m_Resolution.IsModeSupported(ResolutionLayer.ResModes.MODE1080P)?1:0);
                    break;

                //
                // This method should be called after the above 4 methods.
                // Once those have returned successfully, then the UI should call
                // this method to get the index value used to identify this very 
                // mode. Later on when the UI calls QUERYTVENCODING, this same 
                // value will be returned to the UI. This makes sense because
                // there must be a selected mode first. THEN ask about it.
                //
                case RESOLUTION.GETRESOLUTIONMODE:
                    // Returns the mode index the UI later compares with; it is the enum value cast
                    // to int.
                    ResolutionLayer.ResModes    mode    = m_Resolution.CurrentMode();
                    m.Result = new IntPtr((int) mode);
                    break;                  

                case RESOLUTION.SETRESOLUTIONMODE:
                    // WParam is cast straight to ResModes without a range check, and an LParam of
                    // exactly 1 is read as true; any other LParam means false.
                    m.Result = new IntPtr((m_Resolution.SetMode((ResolutionLayer.ResModes) ((int) m.WParam), 
                                    (m.LParam.ToInt32() == 1)))?0x01:0x00);
                    break;

                case RESOLUTION.REVERTRESOLUTIONMODE:
                    m_Resolution.RevertMode();
                    m.Result = new System.IntPtr(1);
                    break;

                case RESOLUTION.ISRESOLUTIONSTATEDIRTY:
                    m.Result = new IntPtr((m_Resolution.isDirty()?1:0));
                    break;

                //
                // Overscan
                //
                case RESOLUTION.ISOVERSCANSUPPORTED :
                    m.Result = new IntPtr((m_Resolution.IsOverscanSupported() ? 1 : 0));
                    break;

                case RESOLUTION.GETOVERSCANITERATIONS :
                    m.Result = new IntPtr(m_Resolution.GetOverscanTicks());
                    break;

                case RESOLUTION.GETCUROVERSCANLEVEL :
                    m.Result = new IntPtr(m_Resolution.GetCurOverscan());
                    break;

                case RESOLUTION.SETCUROVERSCANLEVEL :
                    // WParam is passed as the overscan level without any bounds check here.
                    m_Resolution.SetCurOverscan((int) m.WParam);
                    m.Result = new System.IntPtr(1);
                    break;

                case RESOLUTION.ISMODELISTED :
                    m.Result = new IntPtr((m_Resolution.IsModeListed(
                                  (ResolutionLayer.ResModes) ((int) m.WParam)) ?
                                         0x01 : 0x00));
                    break;

                case RESOLUTION.SETMODEOPTIMIZED :
                    // Same encoding as SETRESOLUTIONMODE: WParam is the mode, and LParam equal to
                    // 1 is the only value taken as true.
                    m_Resolution.SetOptimized((ResolutionLayer.ResModes) ((int) m.WParam), 
                                    (m.LParam.ToInt32() == 1));
                    m.Result = new System.IntPtr(1);
                    break;
                
                case RESOLUTION.GETOPTIMIZEDMODE :
                    m.Result = new IntPtr(m_Resolution.GetOptimized());
                    break;

                #endregion

                // Messages not handled here must reach the base Form, or normal window behaviour
                // stops.
                default :
                    base.WndProc( ref m );
                break;
            }

            #endregion
        }
        #endregion
        


        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.m_TextBox = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // m_TextBox
            // 
            this.m_TextBox.AutoSize = true;
            this.m_TextBox.Location = new System.Drawing.Point(0,0);
            this.m_TextBox.Name = "m_TextBox";
            this.m_TextBox.ReadOnly = true;
            this.m_TextBox.Size = new System.Drawing.Size(264, 192);
            this.m_TextBox.TabIndex = 0;
            this.m_TextBox.Text = "";
            this.m_TextBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | 
                                        System.Windows.Forms.AnchorStyles.Bottom |
                                        System.Windows.Forms.AnchorStyles.Left |
                                        System.Windows.Forms.AnchorStyles.Right);

            
            // 
            // MACEWnd
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(264, 174);
            this.Controls.Add(this.m_TextBox);
            this.ControlBox = false;
            this.Location = new System.Drawing.Point(-2048, -2048);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MACEWnd";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "MACEWnd";
            this.ResumeLayout(false);
        }

        #endregion




        // Run Function
        //
        [STAThread]
        static void Main()
        {
            //Borrowed ACE init stuff
            Services.DefaultDomainInitialize(false, "", ShellType.SHELL_ConfigAdmin2K);

            //Fire up cool MACE Window
            bool            bRuntime = false;
            MACEWnd         MaceWnd = new MACEWnd(ref bRuntime);

            // The window is only run when the constructor connected; otherwise the error box is
            // shown and services are still torn down.
            if (bRuntime)
            {
                // Now create the final wnd with out any delay
                Application.Run(MaceWnd);
            }
            else
            {
                MessageBox.Show("Could not connect to the ACE Runtime", 
                                "MACE Service",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            // Runs on both paths, after Application.Run returns or after the message box.
            Services.Destroy();
        }
    }
}
