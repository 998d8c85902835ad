/*
 * Holds the syslog server's settings and saves them as XML through Serializator. Only ServerPort
 * and Rules are written; the other properties are marked XmlIgnore and are filled in at load time.
 * Load reads the options file, and if that throws it uses a fresh instance instead. It then
 * attaches the platform collection and has the RuleManager load from the rules directory. The
 * overload taking a Loader also keeps the delegate and the computer collections it returns. Rules
 * forwards to the RuleManager, so rule data read from XML lands in the same manager that Save
 * commits.
 */
using System;
using System.Xml.Serialization;
using EllaVan.ComputerCollection;
using sessioninterfaces;
using sessioninterfaces.ComputerCollectionTypes;
using SyslogLib.Rules;
using System.Diagnostics;
using System.Collections.Generic;

namespace SyslogLib {
    public class Options {
        private PlatformCollection platforms;
        private string fileWithOptions;
        private string dirWithRules;
        private RuleManager rules = new RuleManager();
        private SerializableDictionary<string, int> allowedClients;
        private int serverPort = 514;
        private List<ComputerCollection> computerCollections;

        [XmlIgnore]
        public Loader loader;

        public Options() {   
        }

        [XmlIgnore]
        public PlatformCollection Platforms
        {
            set { platforms = value; }
            get { return platforms; }
        }

        [XmlIgnore]
        public List<Platform> PlatformsWithRules {
            get {
                // Builds a new list on each read, one entry for each key of Rules, looked up in
                // the platform collection. Platforms must therefore be set first, as Load does.
                List<Platform> list = new List<Platform>();
                foreach (int id in Rules.Keys)
                    list.Add(platforms[id]);
                return list;
            }
        }

        [XmlIgnore]
        public string FileWithOptions {
            get { return fileWithOptions; }
            set { fileWithOptions = value; }
        }
    
        [XmlIgnore]
        public string DirWithRules
        {
            get { return dirWithRules; }
            set 
            {
                dirWithRules = value;
                // Assigning the directory also reloads the rules from it through LoadFrom. Load
                // instead calls RManager.Load itself and then sets the field directly, without
                // this reload.
                rules.LoadFrom(value);
            }
        }

        [XmlIgnore]
        public RuleManager RManager
        {
            get { return rules; }
            set { rules = value; }
        }

        [Obsolete]
        [XmlIgnore]
        public SerializableDictionary<string,int> AllowedClients
        {
            get { 
                if ( null == allowedClients ) 
                    allowedClients = new SerializableDictionary<string,int>();
                return allowedClients;
            }
            set { allowedClients = value; }
        }

        
        [XmlIgnore]
        public List<ComputerCollection> CompCollections {
            get { return computerCollections; }
            set { computerCollections = value; }
        }

        public int ServerPort
        {
            get { return serverPort; }
            set { serverPort = value; }
        }

        public SerializableDictionary<int, RuleManager.PlatformInfo> Rules {
            get { return rules.Rules; }
            set { rules.Rules = value; }
        }

        public void Save()
        {
            // The rules are committed before the options XML is written, and that XML's Rules
            // element comes from the same RuleManager.
            rules.Commit();

            Serializator<Options>.SaveTo( fileWithOptions, this );
        }

        public static Options Load( string fileWithOptions, string dirWithRules ) {
            Options options = null;
            try { 
                options = Serializator<Options>.LoadFrom( fileWithOptions ); 
            } 
            catch ( Exception ) { 
                // Any exception while reading the file gives default options, with ServerPort at
                // 514 and an empty RuleManager.
                options = new Options();
                Trace.TraceWarning("options file was not loaded");
            }
            finally { 
                // Runs on both paths, so a later Save writes back to the path the options were
                // loaded from.
                options.fileWithOptions = fileWithOptions; 
            }

            options.platforms = PlatformCollection.Load();
            options.RManager.Load( dirWithRules );

            Trace.TraceInformation("Options.Load(): rules count loaded = {0}", options.rules.Count);
            options.dirWithRules = dirWithRules;
            return options;
        }

        public static Options Load( string fileWithOptions, string dirWithRules, Loader l ) {
            Options options = null;

            options = Load( fileWithOptions, dirWithRules);

            options.loader = l;
            // The delegate is called once here. Its result is stored in CompCollections and the
            // delegate itself is kept in loader.
            options.CompCollections = l();
            return options;
        }

        public delegate List<ComputerCollection> Loader();
    }
}
