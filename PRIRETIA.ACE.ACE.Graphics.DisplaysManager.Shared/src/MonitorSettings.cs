using System;
using System.Collections.Generic;


namespace PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared
{
    /// <summary>
    /// Stores information about a single display mode including resolution and rotation
    /// </summary>
    [Serializable]
    public struct ModeInfo
    {
        /// <summary>
        /// Adapter index (from DEM) that's associated with this ModeInfo
        /// </summary>
        public int DEMAdapterIndex;
        
        /// <summary>
        /// X Resolution of mode
        /// </summary>
        public int XRes;

        /// <summary>
        /// Y Resolution of mode
        /// </summary>
        public int YRes;

        /// <summary>
        /// Color Bits per Pixel of mode
        /// </summary>
        public Bpp ColourDepth;

        /// <summary>
        /// Refresh rate of mode
        /// </summary>
        public int RefreshRate;

        /// <summary>
        /// X position of desktop
        /// </summary>
        public int XPos;

        /// <summary>
        /// Y position of desktop
        /// </summary>
        public int YPos;

        /// <summary>
        /// Current Orientation of mode
        /// </summary>
        public Angle Orientation;

        /// <summary>
        /// Number of features in a serialized mode info string
        /// </summary>
        public static readonly int FeaturesCount = 7;

        #region Methods

        /// <summary>
        /// Initilaize the default mode infor
        /// </summary>
        public void Initialize()
        {
            // Field-by-field reset; DEMAdapterIndex is left untouched, so a reinitialised mode
            // keeps its adapter association.
            XRes = 0;
            YRes = 0;
            // The default depth is 16 bits per pixel, not 0, so a reset mode still holds a defined
            // Bpp value.
            ColourDepth = Bpp.Medium;
            RefreshRate = 0;            
            XPos = 0;
            YPos = 0;
            Orientation = Angle.Landscape;
        }

        /// <summary>
        /// Comparing whether the two mode info instances are equal (including "positions")
        /// </summary>
        /// <param name="obj">The instance to be compared with current instance</param>
        /// <returns>true if equal; otherwise false</returns>
        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            // Object equality always includes positions; call Equals(modeinfo, false) to compare
            // only resolution, depth, refresh rate and orientation.
            ModeInfo modeinfo = (ModeInfo)obj;

            return Equals(modeinfo, true);
        }

        /// <summary>
        /// Comparing whether the two mode info instances are equal. 
        /// </summary>
        /// <param name="modeinfo_">The instance to be compared with current instance</param>
        /// <param name="positionsCheck_">true: check "positions" in comparing. False: ignore "positions" in comparing.</param>
        /// <returns>true if equal; otherwise false</returns>
        public bool Equals(ModeInfo modeinfo_, bool positionsCheck_)
        {
            bool equal = false;

            // DEMAdapterIndex is never compared, so modes from different adapters with the same
            // settings are equal.
            if ((this.XRes == modeinfo_.XRes) && (this.YRes == modeinfo_.YRes) 
                && (this.ColourDepth == modeinfo_.ColourDepth) && (this.RefreshRate == modeinfo_.RefreshRate)
                && (this.Orientation == modeinfo_.Orientation))
            {
                if (positionsCheck_)
                {
                    if ((this.XPos == modeinfo_.XPos) && (this.YPos == modeinfo_.YPos))
                    {
                        equal = true;
                    }
                }
                else
                {
                    equal = true;
                }
            }
            
            return equal;
        }

        /// <summary>
        /// Serves as a hash function for this type.
        /// </summary>
        /// <returns>A hash code for the current instance.</returns>
        public override int GetHashCode()
        {
            // Positions and orientation are left out of the hash, so modes that differ only there
            // still hash alike, which matches both Equals variants. Any zero factor makes the hash
            // 0, e.g. the default mode with XRes 0. Large products wrap around in unchecked int
            // arithmetic, e.g. 1920*1080*32*60.
            return this.XRes * this.YRes * (int)this.ColourDepth * this.RefreshRate;
        }

        /// <summary>
        /// Copy the given modeinfo to current mode info instance
        /// </summary>
        /// <param name="modeinfo_">The given mode info</param>
        /// <param name="positionsCopy_">true: copy "positions"; false: do not copy</param>
        public void CopyFrom(ModeInfo modeinfo_, bool positionsCopy_)
        {
            this.XRes = modeinfo_.XRes;
            this.YRes = modeinfo_.YRes;
            this.ColourDepth = modeinfo_.ColourDepth;
            this.RefreshRate = modeinfo_.RefreshRate;
            this.Orientation = modeinfo_.Orientation;

            // Without positions, only the settings are taken and the desktop layout of this
            // instance is kept; DEMAdapterIndex is never copied.
            if (positionsCopy_)
            {
                this.XPos = modeinfo_.XPos;
                this.YPos = modeinfo_.YPos;
            }
        }

        /// <summary>
        /// Copy from DEMModeInfo
        /// </summary>
        /// <returns>Nothing</returns>
        public void CopyFromDEM(DisplayModeInfoDataStruct demModeInfo_)
        {
            XRes = demModeInfo_.XRes;
            YRes = demModeInfo_.YRes;
            // The casts do not validate: a DEM depth such as 24 becomes a Bpp value with no named
            // member, and a non-right-angle orientation becomes an unnamed Angle.
            ColourDepth = (Bpp)demModeInfo_.ColourDepth;
            RefreshRate = demModeInfo_.RefreshRate;
            XPos = demModeInfo_.XPos;
            YPos = demModeInfo_.YPos;
            Orientation = (Angle)demModeInfo_.Orientation;
        }

        /// <summary>
        /// Copy to (modify specified DEMModeInfo)
        /// </summary>
        /// <returns>Nothing</returns>
        public void CopyToDEM(ref DisplayModeInfoDataStruct demModeInfo_)
        {
            demModeInfo_.XRes = XRes;
            demModeInfo_.YRes = YRes;
            // SupportOrientationBit in the DEM struct is neither read nor written here, so it
            // keeps whatever the caller passed in.
            demModeInfo_.ColourDepth = (int)ColourDepth;
            demModeInfo_.RefreshRate = RefreshRate;
            demModeInfo_.XPos = XPos;
            demModeInfo_.YPos = YPos;
            demModeInfo_.Orientation = (int)Orientation;
        }

        /// <summary>
        /// Serialize current mode info instance to string
        /// </summary>
        /// <returns>string value</returns>
        public override string ToString()
        {
            // The output is "Width:w;Height:h;Bpp:b;RefreshRate:r;Orientation:o;XPos:x;YPos:y;",
            // e.g. "Width:1024;Height:768;Bpp:32;RefreshRate:60;Orientation:0;XPos:0;YPos:0;".
            // TryParse reads these seven fields by position, not by name, so the order here must
            // match its indexes.
            string profileString = "";

            const string colonStr = ":";

            profileString += "Width" + colonStr;
            profileString += XRes.ToString();
            profileString += ";";

            profileString += "Height" + colonStr;
            profileString += YRes.ToString();
            profileString += ";";

            profileString += "Bpp" + colonStr;
            profileString += ((int)ColourDepth).ToString();
            profileString += ";";

            profileString += "RefreshRate" + colonStr;
            profileString += RefreshRate.ToString();
            profileString += ";";

            // Orientation is written before XPos and YPos, matching TryParse indexes 4, 5 and 6.
            profileString += "Orientation" + colonStr;
            profileString += ((int)Orientation).ToString();
            profileString += ";";

            profileString += "XPos" + colonStr;
            profileString += XPos.ToString();
            profileString += ";";

            profileString += "YPos" + colonStr;
            profileString += YPos.ToString();
            profileString += ";";

            return profileString;
        }

        /// <summary>
        /// Parse (deserialize) string value to current mode info instance
        /// </summary>
        /// <param name="s_">The given string value</param>
        /// <param name="result_">The parsed mode info</param>
        /// <returns>true: parse OK; false: parse fail</returns>
        public static bool TryParse(string s_, out ModeInfo result_)
        {
            // A new ModeInfo has all fields zero, so ColourDepth is 0, which is not a Bpp member,
            // until a field is parsed.
            result_ = new ModeInfo();

            try
            {
                // Empty segments are dropped, so the trailing ";" does not add an eighth feature.
                List<string> multiProperties = ProfileParser.Parse(ProfileParser.SemiColon, s_);
                // When the count is not exactly seven, nothing is parsed and false is returned with
                // the all-zero result, as it is for exceptions from int.Parse or indexing.
                if (FeaturesCount == multiProperties.Count)
                {
                    result_.XRes = readProfileDataProperty(0, multiProperties);
                    result_.YRes = readProfileDataProperty(1, multiProperties);
                    // The parsed number is cast without a range check, so any integer is accepted
                    // as a colour depth or orientation.
                    result_.ColourDepth = (Bpp)readProfileDataProperty(2, multiProperties);
                    result_.RefreshRate = readProfileDataProperty(3, multiProperties);
                    result_.Orientation = (Angle)readProfileDataProperty(4, multiProperties);
                    result_.XPos = readProfileDataProperty(5, multiProperties);
                    result_.YPos = readProfileDataProperty(6, multiProperties);
                }                
                return FeaturesCount == multiProperties.Count;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Reads the integer value of a "name:value" feature
        /// </summary>
        /// <param name="position_">Index of the feature in the list</param>
        /// <param name="featureList_">The list of features</param>
        /// <returns>The parsed value, or 0 if the feature has no value</returns>
        private static int readProfileDataProperty(int position_, List<string> featureList_)
        {
            int retValue = 0;
            
            // A feature such as "Width" with no value, or one with extra colons, does not give two
            // parts and reads as 0. A non-numeric value makes int.Parse throw, which TryParse
            // turns into false.
            List<string> featureProperty = ProfileParser.Parse(ProfileParser.Colon, featureList_[position_]);
            if (featureProperty.Count == 2)
            {
                retValue = int.Parse(featureProperty[1]);
            }

            return retValue;
        }
        
        #endregion Methods
    }

    /// <summary>
    /// Stores information about a connection between two video adapters describing the type of mode that occurs
    /// across the two adapters
    /// </summary>
    [Serializable]
    public sealed class MappingInfo
    {
        /// <summary>
        /// List connected output to the first DEMController, e.g. specific index has been presented in its DEMAdapterIndex can be returned as output.
        /// </summary>
        public List<int> FirstController;

        /// <summary>
        /// List connected output to the second DEMController
        /// </summary>
        public List<int> SecondController;

        /// <summary>
        /// List connected outputs which had been taken off form multiple host
        /// </summary>
        public List<int> OffConnectedDisplays;

        /// <summary>
        /// Link info
        /// </summary>
        public LinkInfo LinkInfo;

        /// <summary>
        /// Number of features in a serialized mapping info string
        /// </summary>
        private static readonly int FeaturesCount = 3;

        #region Methods

        // ===================================================================

        /// <summary>
        /// Default Constructor
        /// </summary>
        public MappingInfo()
        {
            // ----------------------------------------------------------------
            Initialize();
            // EmptyInfo runs after Initialize because it clears the lists and sets the controller
            // indexes to -1 and the manner to NotActive. Without it, LinkInfo would keep its
            // struct defaults of 0 and Single.
            EmptyInfo();
            // ----------------------------------------------------------------
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mappinginfo_">Clone from the given instance</param>
        public MappingInfo(MappingInfo mappinginfo_)
        {
            // ----------------------------------------------------------------
            Initialize();
            // The source is cloned after fresh lists are made, so this instance never shares list
            // objects with it.
            CloneInfo(mappinginfo_);
            // ----------------------------------------------------------------
        }

        // ===================================================================

        /// <summary>
        /// Initialize instance
        /// </summary>
        private void Initialize()
        {
            // ----------------------------------------------------------------
            FirstController = new List<int>();

            SecondController = new List<int>();

            OffConnectedDisplays = new List<int>();

            this.LinkInfo = new LinkInfo();
            // ----------------------------------------------------------------
        }

        /// <summary>
        /// Empty current instance
        /// </summary>
        public void EmptyInfo()
        {
            // ----------------------------------------------------------------
            FirstController.Clear();

            SecondController.Clear();

            OffConnectedDisplays.Clear();

            this.LinkInfo.ControllerIndexFirst = -1;

            this.LinkInfo.ControllerIndexSecond = -1;

            this.LinkInfo.Manner = Mannerism.NotActive;
            // ----------------------------------------------------------------
        }

        /// <summary>
        /// Clone from the given instance
        /// </summary>
        /// <param name="mappinginfo_">The given instance</param>
        public void CloneInfo(MappingInfo mappinginfo_)
        {
            // ----------------------------------------------------------------
            if (this == mappinginfo_)
            {
                // Cloning onto itself returns early; otherwise clearing this instance's lists
                // would also empty the source before copying.
                return;
            }

            // ----------------------------------------------------------------
            int i = 0;

            // ----------------------------------------------------------------
            FirstController.Clear();
            // The source lists are sorted in place, so cloning changes the order in the instance
            // passed in. Sorting makes the element-by-element Equals compare ids as sets whenever
            // both sides came through a clone.
            mappinginfo_.FirstController.Sort();
            for (i = 0; i < mappinginfo_.FirstController.Count; i++)
            {
                FirstController.Add(mappinginfo_.FirstController[i]);
            }

            // ----------------------------------------------------------------
            SecondController.Clear();
            mappinginfo_.SecondController.Sort();
            for (i = 0; i < mappinginfo_.SecondController.Count; i++)
            {
                SecondController.Add(mappinginfo_.SecondController[i]);
            }

            // ----------------------------------------------------------------
            OffConnectedDisplays.Clear();
            mappinginfo_.OffConnectedDisplays.Sort();
            for (i = 0; i < mappinginfo_.OffConnectedDisplays.Count; i++)
            {
                OffConnectedDisplays.Add(mappinginfo_.OffConnectedDisplays[i]);
            }

            // ----------------------------------------------------------------
            this.LinkInfo.ControllerIndexFirst = mappinginfo_.LinkInfo.ControllerIndexFirst;

            this.LinkInfo.ControllerIndexSecond = mappinginfo_.LinkInfo.ControllerIndexSecond;

            this.LinkInfo.Manner = mappinginfo_.LinkInfo.Manner;
            // ----------------------------------------------------------------
        }

        // ===================================================================

        /// <summary>
        /// Comparing with another given instance
        /// </summary>
        /// <param name="obj">The instance to be compared with</param>
        /// <returns>true if equal; otherwise false</returns>
        public override bool Equals(object obj)
        {
            // ----------------------------------------------------------------
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            MappingInfo mappinginfo = (MappingInfo)obj;

            // Object equality ignores OffConnectedDisplays.
            return Equals(mappinginfo, false);
        }

        /// <summary>
        /// Comparing with another given instance
        /// </summary>
        /// <param name="mappinginfo_">The instance to be compared with</param>
        /// <param name="offConnectedChecked_">true: check "OffConnectedDisplays" in comparing; false: do not check</param> 
        /// <returns>true if equal; otherwise false</returns>
        public bool Equals(MappingInfo mappinginfo_, bool offConnectedChecked_)
        {
            // ----------------------------------------------------------------
            int i = 0;

            // ----------------------------------------------------------------
            if (this.FirstController.Count == mappinginfo_.FirstController.Count)
            {
                // The comparison goes by position, so the same ids in a different order compare
                // unequal unless both lists were sorted, for example by CloneInfo.
                for (i = 0; i < mappinginfo_.FirstController.Count; i++)
                {
                    if (this.FirstController[i] != mappinginfo_.FirstController[i])
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            // ----------------------------------------------------------------
            if (this.SecondController.Count == mappinginfo_.SecondController.Count)
            {
                for (i = 0; i < mappinginfo_.SecondController.Count; i++)
                {
                    if (this.SecondController[i] != mappinginfo_.SecondController[i])
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            // ----------------------------------------------------------------
            if (offConnectedChecked_)
            {
                if (this.OffConnectedDisplays.Count == mappinginfo_.OffConnectedDisplays.Count)
                {
                    for (i = 0; i < mappinginfo_.OffConnectedDisplays.Count; i++)
                    {
                        if (this.OffConnectedDisplays[i] != mappinginfo_.OffConnectedDisplays[i])
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            
            // ----------------------------------------------------------------
            if (this.LinkInfo.Manner != mappinginfo_.LinkInfo.Manner)
            {
                // Only the manner of LinkInfo is compared; ControllerIndexFirst and
                // ControllerIndexSecond are ignored.
                return false;
            }

            // ----------------------------------------------------------------   
            return true;
        }

        /// <summary>
        /// Serves as a hash function for this type.
        /// </summary>
        /// <returns>A hash code for the current instance</returns>
        public override int GetHashCode()
        {
            // The hash uses only the manner, which Equals always compares, so equal instances hash
            // alike whatever their controller indexes.
            return (int)this.LinkInfo.Manner;
        }

        /// <summary>
        /// Serialize current instance to a string value
        /// </summary>
        /// <returns>string value</returns>
        public override string ToString()
        {
            string profileString = "";

            const string colonStr = ":";

            profileString += "1stControllerDevice" + colonStr;
            // An empty list is written as "NIL", never as an empty value, so the feature always
            // keeps a name:value pair.
            if (FirstController.Count == 0)
            {
                profileString += "NIL";
            }
            else
            {
                // Ids are joined by commas, e.g. "1stControllerDevice:0,2;".
                for (int i = 0; i < FirstController.Count; i++)
                {
                    int key = FirstController[i];
                    profileString += key.ToString();

                    if (i != (FirstController.Count - 1))
                    {
                        profileString += ",";
                    }
                }
            }
            profileString += ";";

            profileString += "2ndControllerDevice" + colonStr;
            if (SecondController.Count == 0)
            {
                profileString += "NIL";
            }
            else
            {
                for (int i = 0; i < SecondController.Count; i++)
                {
                    int key = SecondController[i];
                    profileString += key.ToString();

                    if (i != (SecondController.Count - 1))
                    {
                        profileString += ",";
                    }
                }
            }
            profileString += ";";

            // OffConnectedDisplays and the controller indexes are not serialized. The manner is
            // written with its name for readability but is parsed back from the number after the
            // colon, e.g. "Manner(Extended):1;".
            profileString += "Manner(";
            profileString += LinkInfo.Manner.ToString();
            profileString += ")" + colonStr;
            profileString += ((int)LinkInfo.Manner).ToString();
            profileString += ";";

            return profileString;
        }

        /// <summary>
        /// Parse (deserialize) from the given string value 
        /// </summary>
        /// <param name="s_">The given string value</param>
        /// <param name="result_">The parsed mapping info</param>
        /// <returns>true: parse OK; false: parse fail</returns>
        public static bool TryParse(string s_, out MappingInfo result_)
        {
            result_ = new MappingInfo();

            try
            {
                List<string> multiProperties = ProfileParser.Parse(ProfileParser.SemiColon, s_);
                if (FeaturesCount == multiProperties.Count)
                {
                    // Clearing here also resets the controller indexes to -1 before each feature
                    // sets them again.
                    result_.EmptyInfo();

                    List<string> featureProperty;
                    List<string> properties;
                    int count = 0;
                    int i = 0;

                    featureProperty = ProfileParser.Parse(ProfileParser.Colon, multiProperties[0]);
                    if (featureProperty.Count == 2)
                    {
                        // "NIL" is the marker ToString writes for an empty controller list.
                        if ("NIL" == featureProperty[1])
                        {
                            result_.LinkInfo.ControllerIndexFirst = -1;
                        }
                        else
                        {
                            properties = ProfileParser.Parse(ProfileParser.Comma, featureProperty[1]);
                            count = properties.Count;
                            for (i = 0; i < count; i++)
                            {
                                // A non-numeric id makes int.Parse throw, and TryParse then
                                // returns false with a partly filled result.
                                result_.FirstController.Add(int.Parse(properties[i]));
                            }
                            // A non-empty first list always sets index 0 and a non-empty second
                            // list always sets index 1. The original controller indexes are not
                            // stored in the text.
                            result_.LinkInfo.ControllerIndexFirst = 0;
                        }
                    }
                    else
                    {
                        result_.LinkInfo.ControllerIndexFirst = -1;
                    }

                    featureProperty = ProfileParser.Parse(ProfileParser.Colon, multiProperties[1]);
                    if (featureProperty.Count == 2)
                    {
                        if ("NIL" == featureProperty[1])
                        {
                            result_.LinkInfo.ControllerIndexSecond = -1;
                        }
                        else
                        {
                            properties = ProfileParser.Parse(ProfileParser.Comma, featureProperty[1]);
                            count = properties.Count;
                            for (i = 0; i < count; i++)
                            {
                                result_.SecondController.Add(int.Parse(properties[i]));
                            }
                            result_.LinkInfo.ControllerIndexSecond = 1;
                        }
                        
                    }
                    else
                    {
                        result_.LinkInfo.ControllerIndexSecond = -1;
                    }

                    featureProperty = ProfileParser.Parse(ProfileParser.Colon, multiProperties[2]);
                    if (featureProperty.Count == 2)
                    {
                        // An unknown number is cast to Mannerism unchecked.
                        result_.LinkInfo.Manner = (Mannerism)(int.Parse(featureProperty[1]));
                    }
                    else
                    {
                        result_.LinkInfo.Manner = Mannerism.NotActive;
                    } 
                }

                // As in ModeInfo, a wrong feature count returns false with the empty default mapping.
                return FeaturesCount == multiProperties.Count;
            }
            catch
            {
            }

            return false;
        }

        #endregion Methods
    }

    /// <summary>
    /// Mode data of a display as exchanged with DEM
    /// </summary>
    [Serializable]
    public struct DisplayModeInfoDataStruct
    {
        public int XRes;
        public int YRes;
        public int ColourDepth;
        public int RefreshRate;
        public int XPos;
        public int YPos;
        public int Orientation;
        public int SupportOrientationBit;
    }

    /// <summary>
    /// Describes the link between two controllers
    /// </summary>
    [Serializable]
    public struct LinkInfo
    {
        public int ControllerIndexFirst;
        public int ControllerIndexSecond;
        public Mannerism Manner;
    }

    /// <summary>
    /// Constants for the supported display types
    /// </summary>
    [Serializable]
    public struct DisplayType
    {
        /// <summary>
        /// Number of display types supported
        /// </summary>
        public static readonly int NUM_DISPLAY_TYPE = 5;

        /// <summary>
        /// Generic display        
        /// </summary>
        public static readonly int Generic = -1;

        /// <summary>
        /// CRT monitor
        /// </summary>
        public static readonly int CRT = 0;

        /// <summary>
        /// TV
        /// </summary>
        public static readonly int TV = 1;

        /// <summary>
        /// LCD (flat panel display)
        /// </summary>
        public static readonly int LCD = 2;

        /// <summary>
        /// Digital Forward Panel (DFP)
        /// </summary>
        public static readonly int DFP = 3;

        /// <summary>
        /// Component Video (CV) display
        /// </summary>
        public static readonly int CV = 4;
    }

    /// <summary>
    /// Convenience method for determining which resolutions and bpps to utilize in the dialog
    /// </summary>
    public enum PanningMode
    {
        No_Panning = 0,	
        
        At_Least_One_No_Panning = 1,
		
        Allow_Panning = 2
    }

    /// <summary>
    /// Provides a bit-wise mask that specifies whether display supports landscape or portrait mode
    /// </summary>
    /// <remark>
    /// A mode of landscape means the mode default orientation is landscape.
    /// </remark>        
    public enum AngleMask
    {
        /// <summary>
        /// Display supports landscape
        /// </summary>
        Landscape = 1, // 0 degree

        /// <summary>
        /// Display supports portrait rotate right
        /// </summary>
        RotateRight = 2, // 90 degree

        /// <summary>
        /// Display supports landscape flipped
        /// </summary>
        Rotate180 = 4, // 180 degree

        /// <summary>
        /// Display supports portrait rotate left
        /// </summary>
        RotateLeft = 8 // 270 degree
    }

    /// <summary>
    /// Specifies whether the rotation is landscape or portrait and whether its rotate left or right
    /// </summary>
    public enum Angle
    {
        /// <summary>
        /// Landscape rotation        
        /// </summary>
        Landscape = 0,

        /// <summary>
        /// Portrait mode right
        /// </summary>
        RotateRight = 90,

        /// <summary>
        /// Landscape flipped        
        /// </summary>
        Rotate180 = 180,

        /// <summary>
        /// Portrait mode left
        /// </summary>
        RotateLeft = 270
    }

    /// <summary>
    /// Color Depth setting
    /// </summary>
    public enum Bpp
    {
        /// <summary>
        /// 8 bits per pixel
        /// </summary>
        Low = 8,

        /// <summary>
        /// 16 bits per pixel
        /// </summary>
        Medium = 16,

        /// <summary>
        /// 32 bits per pixel
        /// </summary>
        High = 32
    }

    /// <summary>
    /// Describes the type of link between two video adapters
    /// </summary>
    public enum Mannerism
    {
        /// <summary>
        /// NotActive is the state EmptyInfo sets and the one TryParse falls back to when the manner
        /// has no value.
        /// </summary>
        NotActive = -1,

        /// <summary>
        /// Indicates a single mode and indicates not extended
        /// </summary>
        Single = 0,

        /// <summary>
        /// Dual monitor extended
        /// </summary>
        Extended = 1,

        /// <summary>
        /// Dualview clone
        /// </summary>
        DualClone = 2,

        /// <summary>
        /// Single clone
        /// </summary>
        SingleClone = 3,

        /// <summary>
        /// Dual monitor vertical stretch
        /// </summary>
        VStretch = 4,

        /// <summary>
        /// Dual monitor horizontal stretch
        /// </summary>
        HStretch = 5,

        /// <summary>
        /// Clone Only
        /// </summary>
        SingleClone_DualClone = 6,

        /// <summary>
        /// SingleClone Extended Mode.
        /// The primary is cloned while the secondary is extended
        /// </summary>		
        SingleClone_Extended = 7,

        /// <summary>
        /// Clone Vertically Stretched
        /// </summary>
        SingleClone_VStretch = 8,

        /// <summary>
        /// Clone Horizontally Stretched
        /// </summary>
        SingleClone_HStretch = 9
    }

    /// <summary>
    /// The enumerations of display output detections
    /// </summary>
    public enum DisplayDetection
    {
        Automatic = 0,

        Manual = 1
    }

    /// <summary>
    /// The enumerations of display output types
    /// </summary>
    public enum OUTPUTTYPE
    {
        OUTPUTTYPE_UNKNOWN = 0,
        OUTPUTTYPE_COMPOSITE = 1,
        OUTPUTTYPE_SVIDEO = 2,
        OUTPUTTYPE_ANALOG = 3,
        OUTPUTTYPE_DIGITAL = 4
    }
}
