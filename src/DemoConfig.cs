using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace MiniSensApplication
{
    /// <summary>
    /// The reader configuration, read from an XML file such as the DemoConfig.xml shipped beside
    /// the exe.
    /// </summary>
    public class DemoConfig
    {
        private readonly XElement root;

        public DemoConfig(string fileName)
        {
            root = XDocument.Load(fileName).Root;
        }

        public string CurrentReaderName => (string)root.Element("CurrentReaderName");

        public bool IsSingleReader => (bool)root.Element("IsSingleReader");

        public bool IsBeep => (bool)root.Element("IsBeep");

        public Filter_Type FilterType => (Filter_Type)Enum.Parse(typeof(Filter_Type), (string)root.Element("FilterType"));

        public string EpcFilter => (string)root.Element("EpcFilter");

        /// <summary>
        /// The reader names in the order the file lists them.
        /// </summary>
        public List<string> GetReadNames()
        {
            return root.Element("Readers").Elements("Reader").Select(r => (string)r.Attribute("Name")).ToList();
        }

        public ScanParameterNode GetScanParameterNode(string readerName)
        {
            XElement reader = root.Element("Readers").Elements("Reader").First(r => (string)r.Attribute("Name") == readerName);
            return new ScanParameterNode
            {
                Antenna = (string)reader.Attribute("Antenna"),
                IsLoop = (string)reader.Attribute("IsLoop"),
                SelectParam = (string)reader.Attribute("SelectParam"),
                TidParam = (string)reader.Attribute("TidParam"),
                UserDataParam = (string)reader.Attribute("UserDataParam"),
                ReserveDataParam = (string)reader.Attribute("ReserveDataParam")
            };
        }
    }

    /// <summary>
    /// One reader's scan settings as text; LilSens.getScanTagParam turns them into bytes.
    /// </summary>
    public class ScanParameterNode
    {
        public string Antenna;
        public string IsLoop;
        public string SelectParam;
        public string TidParam;
        public string UserDataParam;
        public string ReserveDataParam;
    }
}
