using ALDANIX.Business;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ALDANIX.ZALRIRIX.Business
{
    /// <summary>
    /// Process-wide state shared by all synchronizer instances; nothing here is locked.
    /// </summary>
    static class Globals
    {
        private static MySettings _settings;
        private static List<FIPSCodeInfo> _fipsCodes;
        private static List<HL7CodeInfo> _hl7Codes;
        private const string SettingsFileName = "ALDANIX.ZALRIRIX.Settings.Json";
        // The code lists ship beside the plug-in's own assembly (its CodeBase, not a shadow copy).
        private const string FIPSCodesFileName = "ALDANIX.ZALRIRIX.FIPSCodes.csv";
        private const string HL7CodesFileName = "ALDANIX.ZALRIRIX.HL7Codes.Json";

        public static ICoreConnection Core { get; set; }
        public static SyncSettings LimsConnectSettings { get; set; }
        public static string KeyName { get; set; }

        public static MySettings Settings
        {
            get
            {
                if (_settings == null)
                    _settings = LoadSettings();

                return _settings;
            }
        }

        public static List<FIPSCodeInfo> FIPSCodes
        {
            get
            {
                // One county a line: StateAbbreviation,StateCode,CountyName,CountyCode under a header line.
                if (_fipsCodes == null)
                    _fipsCodes = File.ReadAllLines(PluginFilePath(FIPSCodesFileName)).Skip(1).Select(x => x.Split(','))
                        .Select(x => new FIPSCodeInfo { StateAbbreviation = x[0], StateCode = x[1], CountyName = x[2], CountyCode = x[3] }).ToList();

                return _fipsCodes;
            }
        }

        public static List<HL7CodeInfo> HL7Codes
        {
            get
            {
                if (_hl7Codes == null)
                    _hl7Codes = FileCache.LoadFromFile<List<HL7CodeInfo>>(PluginFilePath(HL7CodesFileName));

                return _hl7Codes;
            }
        }

        private static string PluginFilePath(string fileName) => Path.Combine(Path.GetDirectoryName(new Uri(typeof(Globals).Assembly.CodeBase).LocalPath), fileName);

        /// <summary>
        /// When the file is missing, writes a default settings file so it can be edited, and then
        /// uses those defaults.
        /// </summary>
        private static MySettings LoadSettings()
        {
            var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SettingsFileName);
            var settings = new MySettings();
            if (File.Exists(filePath))
            {
                settings = FileCache.LoadFromFile<MySettings>(filePath);
            }
            else
            {
                FileCache.DumpToFile(filePath, settings);
            }
            return settings;
        }
    }
}
