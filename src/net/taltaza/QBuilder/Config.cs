/*
 * Holds application settings, read from appSettings when each class's statics are first
 * initialized.
 */
using System.Configuration;

namespace net.taltaza.QBuilder
// application settings read from the configuration file
{
  public abstract class ENABLE
  {
    /// <summary>
    /// bool.Parse throws if the setting is missing or not true/false, so ENABLE fails on its first
    /// use.
    /// </summary>
    public static bool REGION=bool.Parse(ConfigurationSettings.AppSettings["region"]);
    public static bool NODES=bool.Parse(ConfigurationSettings.AppSettings["nodes"]);
  }

  public abstract class CONF
  {
    public static string CSS=ConfigurationSettings.AppSettings["css"];
    public static string ONSUBMIT=ConfigurationSettings.AppSettings["onsubmit"];
    public static string HOME=ConfigurationSettings.AppSettings["home"];
    public static bool DEBUG=false;
  }
}
