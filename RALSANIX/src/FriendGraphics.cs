using System.Runtime.CompilerServices;

// The graphics layer (PRIRETIA.ACE.DEM.Graphics) addresses the adapters through this part's internal
// OSAdapterInfo_0602.GetDeviceName and GetDeviceIDPath.
[assembly: InternalsVisibleTo("PRIRETIA.ACE.DEM.Graphics")]
