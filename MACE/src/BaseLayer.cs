/*
 * Holds the SGraphicsCaste that subclasses share. The constructor looks it up by name from the
 * runtime component, and it stays null if the lookup returns another type.
 */
using PRIRETIA.ACE;
using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.CLI.Caste.Graphics.Shared;

using PRIRETIA.MACE.Devices;

namespace PRIRETIA.MACE
{
    public class BaseLayer
    {
        protected SGraphicsCaste m_SGraphicCaste = null;

        public BaseLayer(IComponent runtime)
        {
            if (null == m_SGraphicCaste)
            {
                m_SGraphicCaste = runtime.GetSCaste(
                    SGraphicsCaste.CasteName) as SGraphicsCaste;
            }
        }

    }
}
