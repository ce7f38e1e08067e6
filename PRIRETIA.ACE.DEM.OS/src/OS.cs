/*
 * Loads an optional plugin assembly from beside this one, once at type initialization, keeps its
 * instance as the shared IDEM, and forwards interface lookups to it, giving null when unavailable.
 */
using System;
using System.IO;
using System.Reflection;
using PRIRETIA.ACE.DEM.Foundation;

namespace PRIRETIA.ACE.DEM.OS {

  public static class OS {
    private static readonly string FileName = @"RALSANIX.DLL";
    private static readonly string ClassName = @"PRIRETIA.ACE.DEM.OS.RALSANIX";

    /// <summary>
    /// Stays null if the file or type is missing or the instance is not an IDEM, so callers must
    /// handle null.
    /// </summary>
    private static IDEM _Idem = null;

    // Read Only Public Properties ...
    public static IDEM Idem { get { return _Idem; } }


    // Class Constructor
    static OS() {
      // Only the three caught exception types are swallowed; any other fails the type initializer.
      try {
        // The path is this assembly's own folder, not the current directory.
        string path = Path.Combine(Path.GetDirectoryName(typeof(OS).Assembly.Location), FileName);

        if (File.Exists(path)) {
          Assembly asm = System.Reflection.Assembly.LoadFrom(path);

          if (asm != null) {
            Type asmType = asm.GetType(ClassName);

            if (asmType != null) {
              object obj = Activator.CreateInstance(asmType);

              if (obj != null) {
                _Idem = obj as IDEM;
              }
            }
          }
        }
      }
      catch (FileNotFoundException) { } catch (FileLoadException) { } catch (ApplicationException) { }
    }

    // Class Methods ...

    public static IDEMI GetIDEMI(string demInterfaceName_) {
      IDEMI idemi = null;

      try {
        if (_Idem != null) {
          // A RecoverableDEMException here yields null, the same as having no plugin.
          idemi = _Idem.GetIDEMI(demInterfaceName_);
        }
      }
      catch (RecoverableDEMException) { }

      return idemi;
    }
  }
}
