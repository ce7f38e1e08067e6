using System;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;
using System.Runtime.InteropServices;

//PowerPlay structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Under [Flags] the named values combine the same bits: 3 = 2|1 and 7 = 6|1, so test bits
    /// rather than compare for equality.
    /// </summary>
    [Flags]
    public enum POWERPLAYMDOES
    {
        /// <summary>
        /// These numbers match those GetPowerSourceEnabled reports, so the int from that call can
        /// be cast to this type.
        /// </summary>
        DCHigh = 2,
        ACDCHigh = 3,
        DCHighDCLow = 6,
        Everything = 7
    }

    /// <summary>
    /// One yes/no setting with its default and current values; when Adjustable is false, callers
    /// should not offer the setting for change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct SingleItemBoolStruct
    {
        public bool DefaultValue;
        public bool CurrentValue;
        public bool Adjustable;  //Can this item be adjusted/changed?
    };

    /// <summary>
    /// The bit vector holds the selectable values; DefaultValue and CurrentValue are drawn from
    /// that set.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct SingleItemRangeBitVectorStruct
    {
        public int DefaultValue;
        public int CurrentValue;
        /// <summary>
        /// Values may be negative (-4..4 in the list below), so a value is not the same thing as
        /// its bit position.
        /// </summary>
        public int SuppportedRangeBitVector; //one is DefaultValue and CurrentValue could get from. "Combined Value" Example: 2 -> 0x01(3) "U-I" Underscan->Interpolate Scaling
        public bool Adjustable;  //Can this item be adjusted/changed?
        //(-4) "I-O" (-3) "O-I" (-2) "O-S" (-1) "S-O" (0) "QD" (1) "PC" (2) "PCPC" (3) "U-I" (4) "U-S"
    };

    /// <summary>
    /// An enumerated setting; the meaning of each value is up to the item that holds it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct SingleItemEnumStruct
    {
        public int DefaultValue;
        public int CurrentValue;
        public bool Adjustable;  //Can this item be adjusted/changed?
    };

    /// <summary>
    /// A ranged setting; CurrentValue is expected to stay within MinValue..MaxValue in Step
    /// increments.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct SingleItemGenStruct
    {
        public int DefaultValue;
        public int CurrentValue;
        public int MinValue;
        public int MaxValue;
        public int Step;
        public bool Adjustable;  //Can this item be adjusted/changed?
    }

    /// <summary>
    /// The GetEventPowerModeEverything overload with overclockFlag_ also passes a flag value by
    /// reference.
    /// </summary>
    public interface IDEMPowerPlaySettings_0601 : IDEMI
    {
        //Function: Get PowerPlay support for each adapters(cards)
        //Input:
        //      demAdapterIndex_: The adapter index of the applicable display adapter
        //Output:
        //      powerPlaySupport_: Power states are supported or not for each adapters(cards)
        //
        //      retCode: any failure codes.
        int GetPowerPlaySupport(int demAdapterIndex_, ref bool powerPlaySupport_);

        //Function : Get number of power states.
        //Input:
        //     demAdapterIndex_:The adapter index of the applicable display adapter
        //     noOfPowerState_: Number of power states. 0 for none. -1 for these are the selectable options. > 0 for power states. 
        //Output:
        //      retCode: any failure codes.
        int GetNoOfPowerState(int demAdapterIndex_, ref int noOfPowerState_);

        //Function : Get power states capabilities.
        //Input:
        //     demAdapterIndex_: The adapter index of the applicable display adapter
        //     noOfPowerState_: Number of power states. 0 for none. -1 for these are the selectable options. > 0 for power states. 
        //     powerPlayPageRemoved_: true for power play settings page will be removed from desktop property page. This is used when there is only one power state supported.
        //     powerPlayPageDisabled_: true for power play setting page will be disabled. This is used when there is only one power state supported, and user can not engage the power state.
        //Output:
        //      retCode: any failure codes.
        int GetPowerStateCaps(int demAdapterIndex_, ref int noOfPowerState_, ref bool powerPlayPageRemoved_, ref bool powerPlayPageDisabled_);

        //Function : Get the latest DC/AC mode setting from Demgr.
        //Input:
        //      demAdapterIndex_
        //Output:
        //      powerPlayMode_: 2-> DCHigh   3-> ACDCHigh   6-> DCHighDCLow   7-> Everything
        //      retCode: any failure codes.
        int GetPowerSourceEnabled(int demAdapterIndex_, ref int powerPlayMode_);

        //Function : Get the current and requested power state of the current adpter.
        //Input:
        //		demAdapterIndex_: The adapter index of the applicable display adapter
        //Output:
        //		requestedPowerState: requested power state.
        //		currentPowerState: current power state
        //
        //		retCode: any failure codes.
        int GetPowerState(int demAdapterIndex_, ref int requestedPowerState_, ref int currentPowerState_);

        //Function : Get the latest PowerPlay enabling info of each adapter.
        //Input:
        //      demAdapterIndex_
        //      displayIndex_ 
        //Output:
        //		powerPlayEnabled_: PowerPlay is enabled or not.
        //		ColourDepthReduce_: colour depth reduction is enabled or not.
        //		refreshRateReduceSupport_, refreshRateReduce_: refresh rate reduction support and state.
        //		retCode: any failure codes.
        int GetPowerPlayEnable(int demAdapterIndex_, int displayIndex_, ref bool powerPlayEnabled_, ref bool ColourDepthReduce_, ref bool refreshRateReduceSupport_, ref bool refreshRateReduce_);

        //Function : Get the latest PowerPlay enabling info of each adapter.
        //Input:
        //      demAdapterIndex_
        //      displayIndex_ 
        //Output:
        //		powerPlayEnabled_: PowerPlay is enabled or not.
        //		ColourDepthReduce_: colour depth reduction is enabled or not.
        //		refreshRateReduceSupport_, refreshRateReduce_: refresh rate reduction support and state.
        //		powerPlayEnabledDefault_: the default PowerPlay state.
        //		retCode: any failure codes.
        int GetPowerPlayEnable(int demAdapterIndex_, int displayIndex_, ref bool powerPlayEnabled_, ref bool ColourDepthReduce_, ref bool refreshRateReduceSupport_, ref bool refreshRateReduce_, ref bool powerPlayEnabledDefault_);

        //Function : Set PowerPlay enabling or disabling to each adapters.
        //Input:
        //     demAdapterIndex_:The adapter index of the applicable display adapter
        //     displayIndex_:The display index of the applicable display adapter
        //     powerPlayEnabled_: PowerPlay will be enabled or not.
        //     colourDepthReduce: colour depth reduction will be enabled or not.
        int SetPowerPlayEnableAndColourDepthReduce(int demAdapterIndex_, int displayIndex_, bool powerPlayEnabled_, bool colourDepthReduce);

        //Function : Set PowerPlay refreshRateReduce to each adapters.
        //Input:
        //     demAdapterIndex_:The adapter index of the applicable display adapter
        //     displayIndex_:The display index of the applicable display adapter
        //     refreshRateReduce_: refreshRateReduce will be enabled or not.
        int SetPowerPlayRefreshRateReduce(int demAdapterIndex_, int displayIndex_, bool refreshRateReduce_);

        //Function : Get the powerplay values of "events mode" when the PowerMode==Even_thing(a.k.a Event Mode).
        //Input:
        //     demAdapterIndex_:this value is initialized in DLL_PROCESS_ATTACH

        //Output:	
        //     retCode: any failure codes.            
        //     eventPowerModeEverythingOut_: current values and default
        int GetEventPowerModeEverything(int demAdapterIndex_, out EventPowerModeEverythingStruct eventPowerModeEverythingOut_);

        //Function : Get the powerplay values of "events mode" when the PowerMode==Even_thing(a.k.a Event Mode).
        //Input:
        //     demAdapterIndex_:this value is initialized in DLL_PROCESS_ATTACH



        //Output:	
        //     retCode: any failure codes.            
        //     eventPowerModeEverythingOut_: current values and default
        int GetEventPowerModeEverything(int demAdapterIndex_, ref int overclockFlag_, out EventPowerModeEverythingStruct eventPowerModeEverythingOut_);

        //Function : Changes the PowerPlay values of "events mode" to the Current value parameter
        //Input:
        //      demAdapterIndex_:this value is initialized in DLL_PROCESS_ATTACH
        //      eventPowerModeEverythingInput_:    the new PowerPlay parameter to set to the adapter.

        //Output:
        //      retCode: any failure codes.            
        int SetEventPowerModeEverything(int demAdapterIndex_, EventPowerModeEverythingStruct eventPowerModeEverythingInput_);

        //Function : Changes the PowerPlay values of "events mode" to the Default value
        //Input:
        //     demAdapterIndex_:this value is initialized in DLL_PROCESS_ATTACH
        //      eventPowerModeEverythingInput_:    the new PowerPlay parameter to set to the adapter.


        //Output:
        //     retCode: any failure codes.            
        int SetEventPowerModeEverythingDefault(int demAdapterIndex_, EventPowerModeEverythingStruct eventPowerModeEverythingInput_);

        //Function : get the current power level of the current DC state.
        //Input:			
        //		retCode: any failure codes.
        int GetCurrentDCPowerUsage(ref int percent);

        //Function : get the variBright info
        //           The demAdapterIndex_ should be the index of ROOT adapter, since only ROOT can control backlight.
        // Input:
        //    demAdapterIndex_: the demAdapterIndex_ must be the root's index.
        //    variBrightSupport -> means this adapter supports variBright or not.
        //    variBrightCurrentValue_ only valid when variBrightSupport == true
        //    variBrightDefaultValue_ only valid when variBrightSupport == true
        // Output:
        //    Return Value - any failure codes.
        int GetVariBrightInfo(int demAdapterIndex_, ref bool variBrightSupport, ref bool variBrightCurrentValue_, ref bool variBrightDefaultValue_);

        //Function : set the variBright value back to the default value or to the new user set value for the ROOT adapter.
        // Input:
        //    demAdapterIndex_: the demAdapterIndex_ must be the root's index.
        //    variBright_ : true -> enable variBright
        //                      false -> disable variBright
        //Output:
        //    Return Value - any failure codes.
        int SetVariBright(int demAdapterIndex_, bool variBright_);
    }
}
