// Stand-in for the ACE runtime's client contract: the colour aspects, version 1
// (PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared) and version 2 (...DisplaysColour2...).
// Only the members MACE calls.
using System;
using PRIRETIA.ACE.CLI.Foundation;

namespace PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared
{
    public enum DisplaysColourSelection { DisplaysColour_Desktop, DisplaysColour_FullScreen3D }

    /// <summary>
    /// GamutCC is the gamma channel.
    /// </summary>
    public enum ColorChannel { BrightnessCC, ContrastCC, GamutCC }

    /// <summary>
    /// The nine colour controls of one selection, each with its T and C.
    /// </summary>
    [Serializable]
    public class SDisplaysColourFeature
    {
        public SPropertySetting<float> GammaRedControl = new SPropertySetting<float>();
        public SPropertySetting<float> GammaGreenControl = new SPropertySetting<float>();
        public SPropertySetting<float> GammaBlueControl = new SPropertySetting<float>();
        public SPropertySetting<float> BrightnessRedControl = new SPropertySetting<float>();
        public SPropertySetting<float> BrightnessGreenControl = new SPropertySetting<float>();
        public SPropertySetting<float> BrightnessBlueControl = new SPropertySetting<float>();
        public SPropertySetting<float> ContrastRedControl = new SPropertySetting<float>();
        public SPropertySetting<float> ContrastGreenControl = new SPropertySetting<float>();
        public SPropertySetting<float> ContrastBlueControl = new SPropertySetting<float>();
    }

    [Serializable]
    public class SDisplaysColour : SAspect
    {
        public SDisplaysColourFeature Desktop = new SDisplaysColourFeature();
        public SDisplaysColourFeature FullScreen3D = new SDisplaysColourFeature();
    }

    public interface IAspect_DisplaysColour : IAspect
    {
        /// <summary>
        /// Sets the T of the red, green and blue controls of the channel in the selection.
        /// </summary>
        void SetAllChannel(DisplaysColourSelection selection, ColorChannel channel, float value);
        bool PreviewDesktop { set; }
        bool Preview3D { set; }
    }
}

namespace PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared
{
    public enum DisplaysColourSelection { DisplaysColour_Desktop, DisplaysColour_FullScreen3D }
    public enum ColorChannel { BrightnessCC, ContrastCC, GamutCC }

    [Serializable]
    public class SDisplaysColourFeature : PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.SDisplaysColourFeature { }

    [Serializable]
    public class SDisplaysColour2 : SAspect
    {
        public SDisplaysColourFeature Desktop = new SDisplaysColourFeature();
        public SDisplaysColourFeature FullScreen3D = new SDisplaysColourFeature();
    }

    public interface IAspect_DisplaysColour2 : IAspect
    {
        void SetAllChannel(DisplaysColourSelection selection, ColorChannel channel, float value);
        bool PreviewDesktop { set; }
        bool Preview3D { set; }
    }
}
