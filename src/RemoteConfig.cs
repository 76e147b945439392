/*
 * Fetch starts again from fresh default values and overwrites each field whose name matches a
 * served key, converting the served string to that field's type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Services;

namespace Titan.Managers
{
    /// <summary>
    /// Values in code, overridden by whatever the remote-config server serves under the same names.
    /// </summary>
    public class RemoteConfig
    {
        public static readonly RemoteConfig Instance = new RemoteConfig();

        [Serializable]
        public class Values
        {
            public string   experiment_1                    = "exp_1_a";
            public int      bundle_1_duration_minutes       = 2880;
            public int      bundle_1_level_treshold         = 3;
            /// <summary>Empty: no update check.</summary>
            public string   latest_google_play_version      = "";
        }

        public Values values = new Values();

        public void Fetch()
        {
            // Resetting first means a value the server no longer serves falls back to its default.
            values = new Values();
            foreach (KeyValuePair<string, string> served in RemoteConfigServer.Fetch()) {
                FieldInfo field = typeof(Values).GetField(served.Key);
                // A key with no matching field gives null and is skipped; a value that does not
                // convert, such as "abc" for an int field, makes Convert.ChangeType throw.
                field?.SetValue(values, Convert.ChangeType(served.Value, field.FieldType));
            }
        }
    }
}
