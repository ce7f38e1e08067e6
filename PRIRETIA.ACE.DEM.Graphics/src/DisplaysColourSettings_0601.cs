namespace PRIRETIA.ACE.DEM.Graphics
{
 using System;
 using System.Runtime.InteropServices;
 using PRIRETIA.ACE.DEM.Foundation;

 /// <summary>
 /// External Display Colour Settings API.
 /// </summary>
 public class DisplaysColourSettings_0601 : DemBase, IDEMDisplaysColourSettings_0601
 {
  /// <summary>
  /// Default constructor
  /// </summary>
  /// <param name="demDITemp_"></param>
  /// <param name="demCITemp_"></param>
  /// <param name="adapterInformation_"></param>
  public DisplaysColourSettings_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_)
      : base(demDITemp_, demCITemp_, adapterInformation_)
  {
  }

  /// <summary>
  /// gets the gamma Ramp values on an adapter
  /// </summary>
  public int GetGamma(int demAdapterIndex_, ref ControllerGamma16Data gammaValue_)
  {
   int        result   = 0;
   int        index    = -1;
   try
   {
    // The controller is looked up from the adapter, then the per-controller overload does the
    // work.
    index = GetControllerIndex(demAdapterIndex_);
    result = GetGamma(demAdapterIndex_, index, ref gammaValue_);
   }
   catch(Exception ex)
   {
    // Only the message is carried over, so callers always get a plain Exception without the
    // original type or stack trace.
    throw new Exception(ex.Message);
   }
   return(result);
  }

  /// <summary>
  /// sets the gamma ramp 16bit per colour values on an adapter
  /// </summary>
  /// <param name="demAdapterIndex_">Adapter Index</param>
  /// <param name="gammaValue_">Gamma Values</param>
  /// <returns></returns>
  public int SetGamma(int demAdapterIndex_, ControllerGamma16Data gammaValue_)
  {
   int        result   = -1;
   int        index    = -1;
   try
   {
    index = GetControllerIndex(demAdapterIndex_);
    result = SetGamma(demAdapterIndex_, index, gammaValue_);
   }
   catch(Exception ex)
   {
    throw new Exception(ex.Message);
   }
   return(result);
  }

  /// <summary>
  /// Gets the Gamma Ramp 16-bit per Colour Per Controller
  /// </summary>
  /// <param name="demAdapterIndex_">Display Controller Adapter Index of the device</param>
  /// <param name="controllerIndex_">Display Controller Index of the device</param>
  /// <param name="gammaValue_">Out param containing the values</param>
  /// <returns>zero on success or non zero on failure</returns>
  public int GetGamma(int demAdapterIndex_, int controllerIndex_, ref ControllerGamma16Data gammaValue_)
  {
   int        result               = 0;
   try
   {
    Gdi32APIDI.CONTROLLERGAMMA16 gammaDataIL = new Gdi32APIDI.CONTROLLERGAMMA16();
    // The caller's value is replaced before the native call, so on a non-zero result it holds a
    // zeroed 256-entry ramp, not what was passed in.
    gammaValue_ = new ControllerGamma16Data();
    //allocate memory for the retrieved gamma values
    gammaValue_.TriGamma16 = new RGBTRPL16[256];

    result = DemDI.DIGetGamma16(AdapterInformation.GetDeviceName(demAdapterIndex_), controllerIndex_, ref gammaDataIL);
    if(result == 0)
    {
     // Flags and ramp are copied only when the native call returns zero.
     gammaValue_.UlFlags = gammaDataIL.ulFlags;
      //Convert into integer values
     for (int counter = 0; counter < 256; counter++)
     {
       // The native ramp is one flat array of 1024 ushorts, four per entry in red, green, blue,
       // reserved order; entry 10 reads indices 40 to 43.
       gammaValue_.TriGamma16[counter].RgbtRed      = gammaDataIL.triGamma16[0 + (counter * 4)];
       gammaValue_.TriGamma16[counter].RgbtGreen    = gammaDataIL.triGamma16[1 + (counter * 4)];
       gammaValue_.TriGamma16[counter].RgbtBlue     = gammaDataIL.triGamma16[2 + (counter * 4)];
       gammaValue_.TriGamma16[counter].Reserved     = gammaDataIL.triGamma16[3 + (counter * 4)];
     }
    }
   }
   catch(Exception ex)
   {
    throw new Exception(ex.Message);
   }
   return(result);
  }

  /// <summary>
  /// Sets the gamma Ramp 16-bit per Colour Per Controller
  /// </summary>
  /// <param name="demAdapterIndex_">Display Controller Adapter Index of the device</param>
  /// <param name="controllerIndex_">Display Controller Index of the device</param>
  /// <param name="gammaValue_">In param containing the values</param>
  /// <returns>zero on success or non zero on failure</returns>
  public int SetGamma(int demAdapterIndex_, int controllerIndex_, ControllerGamma16Data gammaValue_)
  {
   int        result          = 0;
   try
   {
    Gdi32APIDI.CONTROLLERGAMMA16 gammaDataIL = new Gdi32APIDI.CONTROLLERGAMMA16();
    // 1024 slots hold 256 entries of four channels. gammaValue_.TriGamma16 must have at least 256
    // entries, or the copy below throws.
    gammaDataIL.triGamma16 = new ushort[1024];

    gammaDataIL.ulFlags    = gammaValue_.UlFlags;
    // Convert into short values
    for (int counter = 0; counter < 256; counter++)
    {
      gammaDataIL.triGamma16[0 + (counter * 4)] = gammaValue_.TriGamma16[counter].RgbtRed;
      gammaDataIL.triGamma16[1 + (counter * 4)] = gammaValue_.TriGamma16[counter].RgbtGreen;
      gammaDataIL.triGamma16[2 + (counter * 4)] = gammaValue_.TriGamma16[counter].RgbtBlue;
      gammaDataIL.triGamma16[3 + (counter * 4)] = gammaValue_.TriGamma16[counter].Reserved;
    }

    result = DemDI.DISetGamma16(AdapterInformation.GetDeviceName(demAdapterIndex_), controllerIndex_, gammaDataIL);
   }
   catch(Exception ex)
   {
    throw new Exception(ex.Message);
   }
   return(result);
  }

  #region Black Level Support methods
   /// <summary>
  /// Gets Black and White Level Support on a adapter
  /// </summary>
  /// <param name="demAdapterIndex_">index of the adapter</param>
  /// <param name="balckAndWhiteLevelSupport_">out param that will indicate whether the support is available</param>
  /// <returns>Zero on success or non zero value on failure</returns>
  public int GetBlackAndWhiteLevelSupport(int demAdapterIndex_, ref bool balckAndWhiteLevelSupport_)
  {
   int result = 0;
   try
   {
    Gdi32APIDI.ADAPTERCONFIG gdi32Config = new Gdi32APIDI.ADAPTERCONFIG();

    // ulSize must be the marshalled size of the struct, not the managed size.
    gdi32Config.ulSize      = (uint)Marshal.SizeOf(gdi32Config);
    // All three black and white level methods use config id 20; keep them in step.
    gdi32Config.ulConfig    = 20u;
    result = DemDI.DIGetAdapterConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), ref gdi32Config);

    if(result == 0)
    {
     // The flag is set only on success and never cleared, so on failure it keeps the value the
     // caller passed in; callers should start it at false.
     balckAndWhiteLevelSupport_ = true;
    }
   }
   catch(Exception ex)
   {
    throw new Exception(ex.Message);
   }

   return(result);
  }

  /// <summary>
  /// gets the Black and White Level Support on a adapter
  /// </summary>
  /// <param name="demAdapterIndex_">index of the adapter</param>
  /// <param name="balckAndWhiteLevel_">out param that will indicate the level</param>
  /// <returns>Zero on success or non zero value on failure</returns>
  public int GetBlackAndWhiteLevel(int demAdapterIndex_, ref int balckAndWhiteLevel_)
  {
   int result = 0;
   try
   {
    Gdi32APIDI.ADAPTERCONFIG gdi32Config  = new Gdi32APIDI.ADAPTERCONFIG();

    gdi32Config.ulSize      = (uint)Marshal.SizeOf(gdi32Config);
    gdi32Config.ulConfig    = 20u;

    result = DemDI.DIGetAdapterConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), ref gdi32Config);

    if(result == 0)
    {
     // ulValue is unsigned, so a value above int.MaxValue comes back negative.
     balckAndWhiteLevel_ = (int)gdi32Config.ulValue;
    }
   }
   catch(Exception ex)
   {
    throw new Exception(ex.Message);
   }

   return(result);
  }

  /// <summary>
  /// Sets the Black and White Level Support on a adapter
  /// </summary>
  /// <param name="demAdapterIndex_">index of the adapter</param>
  /// <param name="balckAndWhiteLevel_">in param that will indicate the level to be set</param>
  /// <returns>Zero on success or non zero value on failure</returns>
  public int SetBlackAndWhiteLevel(int demAdapterIndex_, int balckAndWhiteLevel_)
  {
   int result = 0;
   try
   {
    Gdi32APIDI.ADAPTERCONFIG gdi32Config  = new Gdi32APIDI.ADAPTERCONFIG();

    gdi32Config.ulSize      = (uint)Marshal.SizeOf(gdi32Config);
    gdi32Config.ulConfig    = 20u;
    // A negative level wraps to a large unsigned value; -1 becomes 4294967295.
    gdi32Config.ulValue     = (uint)balckAndWhiteLevel_;
    result                  = DemDI.DISetAdapterConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), gdi32Config);
   }
   catch(Exception ex)
   {
    throw new Exception(ex.Message);
   }

   return(result);
  }
  #endregion
 }
}
