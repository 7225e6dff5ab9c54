using System;
using System.Collections.Generic;
using System.IO;

namespace MiniSensApplication
{
    /// <summary>
    /// Which EPCs the grid keeps: those that contain Common.epcFilter, or those that don't.
    /// </summary>
    public enum Filter_Type
    {
        FILTER_INCLUDE,
        FILTER_EXCLUDE
    }

    /// <summary>
    /// State shared by the form and the readers. The settings are read once from DemoConfig.xml
    /// next to the exe.
    /// </summary>
    public static class Common
    {
        public static DemoConfig DemoConfig = new DemoConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DemoConfig.xml"));

        public static Dictionary<string, ReaderAPI.CommonReader> Readers = new Dictionary<string, ReaderAPI.CommonReader>();

        public static ReaderAPI.CommonReader Reader;

        public static bool IsSingleReader = DemoConfig.IsSingleReader;

        public static Filter_Type filterType = DemoConfig.FilterType;

        public static string epcFilter = DemoConfig.EpcFilter;

        public static bool IsBeep = DemoConfig.IsBeep;

        public static readonly object LockRxdTagData = new object();

        public static void MyBeep()
        {
            Console.Write("\a");
        }
    }
}
