using System;
using System.Runtime.InteropServices;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

// VeryLargeDesktop structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Only CurrentStatus, Mode and CurrentParticipants are honoured on set; the rest are reported
    /// on get.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct VeryLargeDesktopInfoStruct
    {
        public bool CurrentStatus;			//! Flag saying whether VeryLargeDesktop is currently selected
        public bool DefaultStatus;			//! Whether the VeryLargeDesktop should be selected by default (this does not act as an override, if LDM is overrided by the command line for example)
        public bool Supported;              //! Flag saying whether VeryLargeDesktop is supported 
        /// <summary>
        /// Mode chooses between a seamless desktop and single larger views.
        /// </summary>
        public int Mode;					//! Flag whether Very Large mode is Seamless or Single Larger views
        /// <summary>
        /// Entries are GPU indexes; they should come from the possible participants returned with
        /// the candidates.
        /// </summary>
        public int[] CurrentParticipants;   //! Index of the current GPUs participating in a large desktop view
        /// <summary>
        /// Check this for an error even when the method's own return code signals success.
        /// </summary>
        public int RetCode;                 //! ADL error code (if the result is an error)
    }

    /// <summary>
    /// A plain coordinate pair.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct XY
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// A coordinate pair with a third value, R.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct XYR
    {
        public int X;
        public int Y;
        public int R;
    }

    /// <summary>
    /// Links one controller to another; Manner gives how they are joined.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct Links
    {
        public int ControllerIndexFirst;
        public int ControllerIndexSecond;
        public int Manner;
    }

    /// <summary>
    /// The member names are spelled "Destop"; renaming them breaks every reference.
    /// </summary>
    public enum LARGEDESKTOPTYPE
    {
        NormalDestop = 0,
        PseudoLargeDestop = 1,
        VeryLargeDestop = 2
    }

    /// <summary>
    /// Order matters: get the candidates first, then pass the same arrays unchanged to the Info and
    /// Set calls.
    /// </summary>
    public interface IDEMVeryLargeDesktopSettings_0601 : IDEMI
    {
        //Function: to know whether the current desktop is VeryLargeDesktop or not
        //Input:
        //      demAdapterIndex_
        //Output:
        //      the current desktop is VeryLargeDesktop or not
        bool IsCurrentModeVeryLargeDesktopMode(int demAdapterIndex_);

        //Function: get the driver candidates for VeryLargeDesktop
        //Input:
        //      demAdapterIndex_
        //Output:
        //      return value -> error code
        //      candidatesDriverID_ -> the adapter ids of the candidates
        //      candidatesDriverGUID -> the adapter guids of the candidates
        //      possibleParticipants -> the possible participants of the candidates
        //Note:
        //      the input array is initialized with above output, and this should be given back
        //      to GetVeryLargeDesktopInfo
        int GetVeryLargeDesktopDriverCandidates(int demAdapterIndex_, out int[] candidatesDriverID_, out string[] candidatesDriverGUID_, out int[] possibleParticipants_);

        //Function: get the VeryLargeDesktop info
        //Input:
        //      demAdapterIndex_
        //      candidatesDriverID_ -> the adapter ids of the candidates, and this should be initialized with GetVeryLargeDesktopDriverCandidates
        //      candidatesDriverGUID -> the adapter guids of the candidates, and this should be initialized with GetVeryLargeDesktopDriverCandidates
        //      possibleParticipants -> the possible participants of the candidates, and this should be initialized with GetVeryLargeDesktopDriverCandidates
        //Output:
        //      retCode -> error code
        //      veryLargeDesktopInfo_ -> the VeryLargeDesktop information
        int GetVeryLargeDesktopInfo(int demAdapterIndex_, int[] candidatesDriverID_, string[] candidatesDriverGUID_, int[] possibleParticipants_, ref VeryLargeDesktopInfoStruct veryLargeDesktopInfo_);

        //Function: get the driver candidates for VeryLargeDesktop and the VeryLargeDesktop info
        //Input:
        //      demAdapterIndex_
        //Output:
        //      retCode -> error code
        //      candidatesDriverID_ -> the adapter ids of the candidates
        //      candidatesDriverGUID -> the adapter guids of the candidates
        //      possibleParticipants -> the possible participants of the candidates
        //      veryLargeDesktopInfo_ -> the VeryLargeDesktop information
        int GetVeryLargeDesktopInfoAndDriverCandidates(int demAdapterIndex_, out int[] candidatesDriverID_, out string[] candidatesDriverGUID_, out int[] possibleParticipants_, ref VeryLargeDesktopInfoStruct veryLargeDesktopInfo_);

        //Function: set the VeryLargeDesktop info
        //Input:
        //      demAdapterIndex_
        //      candidatesDriverID_ -> the adapter ids of the candidates, and this should be initialized with GetVeryLargeDesktopDriverCandidates
        //      candidatesDriverGUID -> the adapter guids of the candidates, and this should be initialized with GetVeryLargeDesktopDriverCandidates
        //      veryLargeDesktopInfo_ -> here is "CurrentStatus" & "Mode" & "CurrentParticipants" valid to set
        int SetVeryLargeDesktopInfo(int demAdapterIndex_, int[] candidatesDriverID_, string[] candidatesDriverGUID_, ref VeryLargeDesktopInfoStruct veryLargeDesktopInfo_);
    }
}
