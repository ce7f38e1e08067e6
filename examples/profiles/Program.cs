// Example: a display manager's part for PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared - parses a mode and a mapping profile string,
// prints what was read, copies the mode and compares it with and without positions.
using System;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;

class Program
{
    static void Main(string[] args)
    {
        string modeText = args.Length > 0 ? args[0] : "Width:1280;Height:1024;Bpp:32;RefreshRate:75;Orientation:0;XPos:1024;YPos:0;";
        string mapText = args.Length > 1 ? args[1] : "1stControllerDevice:2,0;2ndControllerDevice:NIL;Manner(Extended):1;";

        ModeInfo mode;
        Console.WriteLine("mode parsed: " + ModeInfo.TryParse(modeText, out mode) + " -> " + mode.XRes + "x" + mode.YRes + " " + (int)mode.ColourDepth + "bpp " + mode.RefreshRate + "Hz at " + mode.XPos + "," + mode.YPos);
        MappingInfo map;
        Console.WriteLine("mapping parsed: " + MappingInfo.TryParse(mapText, out map) + " -> " + map.LinkInfo.Manner + ", first " + string.Join(",", map.FirstController) + ", second " + string.Join(",", map.SecondController));

        DM_INFO info = new DM_INFO(0, true, true, mode, map, false);
        ModeInfo moved = new ModeInfo();
        moved.CopyFrom(info.ModeInfo, false);
        Console.WriteLine("copy without positions: " + moved);
        Console.WriteLine("equal with positions: " + moved.Equals(mode, true) + ", without: " + moved.Equals(mode, false));
        Console.WriteLine("profile strings: " + info.ModeInfo + " " + info.MappingInfo);
    }
}
