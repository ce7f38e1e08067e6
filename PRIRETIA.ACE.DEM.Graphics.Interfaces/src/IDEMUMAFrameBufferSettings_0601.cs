using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

//UMAFrameBuffer structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Selections are index-based: the list returned by GetUMAFrameBufferInfo maps an index to a
    /// frame-buffer value.
    /// </summary>
    public interface IDEMUMAFrameBufferSettings_0601 : IDEMI
    {
        //Function: Get the UMA FrameBuffer information
        //Input:
        //      demAdapterIndex_
        //      numberOfSelections_
        //Output:
        //      retCode -> error code
        //      currentSelectionIndex -> the index of the current Slection
        //      numberOfSelections_ -> number of the Slections
        //      UMASelectionlist_ -> the list of UMA Framebuffer values
        int GetUMAFrameBufferInfo(int demAdapterIndex_, ref int currentSelectionIndex, ref int numberOfSelections_, out int[] UMASelectionlist_);

        //Function: Set the UMA FrameBuffer information
        //Input:
        //      demAdapterIndex_
        //      selectionIndex_ -> the index of the set Slection
        //      numberOfSelections_ -> number of the Slections
        //Output:
        //      retcode
        int SetUMAFrameBufferInfo(int demAdapterIndex_, int selectionIndex_, int numberOfSelections_);

        //Function: Check if UMA Frame buffer is supported or not
        //Input:
        //      demAdapterIndex_
        //Output:
        //      true -> it supports UMA FrameBuffer, false -> UMA FrameBuffer is not supported
        bool IsUMAFrameBufferSupport(int demAdapterIndex_);
    };
}
