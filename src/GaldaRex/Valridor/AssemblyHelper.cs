using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Web;

namespace GaldaRex.Valridor
{
  /// <summary>
  /// Collection of extension methods to read assembly and file version information.
  /// </summary>
  public static class AssemblyHelper
  {
    #region GetAssemblyAttributes
    /// <summary>
    /// Gets the List of Assembly Attributes as declared in AssemblyInfo
    /// </summary>
    /// <typeparam name="T">Dummy generic type to get extension method to work</typeparam>
    /// <param name="this">Dummy target object to get extension method to work</param>
    public static IEnumerable<AssemblyProductAttribute> GetAssemblyAttributes<T>(this T @this) where T : class, new()
    {
      // Reads the attributes from the assembly that declares T, not from the calling assembly.
      object[] attributes = typeof(T).Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);

      var query = from n in attributes.Cast<AssemblyProductAttribute>()
                  select n;

      foreach (AssemblyProductAttribute n in query)
      {
        yield return n;
      }
    }
    #endregion

    #region Get Version Info from Assembly or FileInfo
    /// <summary>
    /// Gets the ProductVersion from the FileVersionInfo-object
    /// </summary>
    /// <typeparam name="T">Dummy generic type to get extension method to work</typeparam>
    /// <param name="this">Dummy target object to get extension method to work</param>
    /// <returns>ProductVersion</returns>
    public static string GetInformationalVersion<T>(this T @this) where T : class, new()
    {
      // Assembly.Location is empty for an assembly loaded from bytes, and then this call fails.
      FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(typeof(T).Assembly.Location);
      return fileVersion.ProductVersion;
    }

    /// <summary>
    /// Gets the FileVersion from the FileVersionInfo-object
    /// </summary>
    /// <typeparam name="T">Dummy generic type to get extension method to work</typeparam>
    /// <param name="this">Dummy target object to get extension method to work</param>
    /// <returns>FileVersion</returns>
    public static string GetFileVersion<T>(this T @this) where T : class, new()
    {
      FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(typeof(T).Assembly.Location);
      return fileVersion.FileVersion;
    }

    /// <summary>
    /// Gets the FileVersionInfo-object
    /// </summary>
    /// <typeparam name="T">Dummy generic type to get extension method to work</typeparam>
    /// <param name="this">Dummy target object to get extension method to work</param>
    /// <returns>FileVersionInfo</returns>
    public static FileVersionInfo GetFileVersionInfo<T>(this T @this) where T : class, new()
    {
      FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(typeof(T).Assembly.Location);
      return fileVersion;
    }

    #endregion
  }
}
