/*
 * Command-line tool that performs one action per run, chosen by which options are present. The
 * actions are: editing a JSON settings file (setting a dotted key, removing a dotted key, or plain
 * find-and-replace), resetting a stored user's password, refreshing models or archiving the audit
 * trail through Processor, and renaming web.config files to stop sites or bring them back. Main
 * registers the options, and OnExecute tests them in a fixed order, so the first match wins and
 * any other options are ignored; with no match it prints help. Each settings edit reads the whole
 * file, changes it in memory and rewrites it.
 */
using ALDANIX.Business.Admin;
using ALDANIX.Business.Encryption;
using ALDANIX.Business.Settings;
using ALDANIX.Repository.quaroMex;
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using static ALDANIX.Core.Config.Common;

namespace ALDANIX.Core.Config
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var app = new CommandLineApplication(false);
            app.Name = "Dynamic ALDANIX.Core Configuration Utility";
            app.Description = $"(c)2007-{DateTime.Now.Year} quaroMex Consulting, Inc.";

            Console.WriteLine(app.Name);
            Console.WriteLine(app.Description);

            var settingName = app.Option("-$|-s |--settingName <settingName>", "The name of the setting to modify",
                CommandOptionType.SingleValue);
            var dataValue = app.Option("-$|-v |--value <value>", "The value of the setting to modify",
                CommandOptionType.SingleValue);
            var fileName = app.Option("-$|-f |--fileName <fileName>",
                "The file to modify (appsettings.json default)", CommandOptionType.SingleValue);
            var remove = app.Option("-$|-r |--remove <objectName>",
                "The object to remove from the settings list", CommandOptionType.SingleValue);
            var find = app.Option("-$|-f1 |--find <value>",
                "Find a value to replace", CommandOptionType.SingleValue);
            // This option's value is an encoded new password, later passed through
            // TK5Cryptography.DecodeString; it acts only together with -u.
            var changePw = app.Option("-$|-cp |--dnu <value>",
                "do not use", CommandOptionType.SingleValue);
            var user = app.Option("-$|-u |--user <value>",
               "user id", CommandOptionType.SingleValue);
            var replace = app.Option("-$|-r1 |--replace <value>",
                "Replace with this value", CommandOptionType.SingleValue);
            var upgradeData = app.Option("-$|-ud |--upgradeData <value>",
                "upgrade data folder", CommandOptionType.SingleValue);
            // A NoValue option reports HasValue as true merely because the flag is present.
            var archiveAuditTrail = app.Option("-$|-aud |--archiveAudit",
                "archives the audit trail", CommandOptionType.NoValue);
            var safeShutdown = app.Option("-$|-ss |--shutdown <value>",
                "shuts down sites safely (core enabled)", CommandOptionType.SingleValue);

            app.HelpOption("-? | -h | --help");

            app.OnExecute(() =>
            {
                // A bare name such as this resolves against the current working directory, not the
                // executable's folder.
                var filename = "appsettings.json";
                if (fileName.HasValue())
                {
                    filename = fileName.Value();
                }

                // The order of this chain sets precedence: with both -cp/-u and -s/-v given, only
                // the password change runs, and -cp without -u falls through to the later checks.
                if (changePw.HasValue() && user.HasValue())
                {
                    string theUser = user.Value();
                    // "internal", in any letter case, is mapped to a fixed account name before
                    // lookup.
                    if (theUser.ToLower() == "internal")
                    {
                        theUser = "aldanix_admin";
                    }
                    ChangePassword(changePw.Value(), theUser, filename);
                }
                else if (upgradeData.HasValue())
                {
                    // Only the presence of -ud matters; its value is never read.
                    new Processor().RefreshModels();
                }
                else if (settingName.HasValue() && dataValue.HasValue())
                {
                    ParseAndModify(settingName.Value(), dataValue.Value(), filename);
                }
                else if (find.HasValue() && replace.HasValue())
                {
                    FindAndReplace(find.Value(), replace.Value(), filename);
                }
                else if (remove.HasValue())
                {
                    RemoveFromObject(remove.Value(), filename);
                }
                else if (archiveAuditTrail.HasValue())
                {
                    ArchiveAuditTrail();
                }
                else if (safeShutdown.HasValue())
                {
                    SafeShutdown(safeShutdown.Value());
                }
                else
                {
                    app.ShowHelp();
                }
                // The helpers' bool results are discarded, so the exit code is 0 whichever branch
                // ran and whether or not it succeeded.
                return 0;
            });

            app.Execute(args);
        }

        /// <summary>
        /// Two modes. "on" or "restore" walks every drive's inetpub\wwwroot tree and renames each
        /// web.config.aldanix back to web.config. Any other value names a module to wait for: each
        /// dotnet process loading it gets its web.config renamed to web.config.aldanix, and the
        /// method polls until no such process is found.
        /// </summary>
        private static void SafeShutdown(string value)
        {
            if (value.ToLower() == "on" || value.ToLower() == "restore")
            {
                List<string> drives = new List<string>();

                // DriveInfo.Name includes the trailing separator, e.g. "C:\", so the candidate
                // path becomes "C:\inetpub\wwwroot".
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    //this logic assumes we need everything in the /inetpub/wwwroot folder flipped.  This is how we're deployed currently. 
                    if (Directory.Exists($@"{drive.Name}inetpub\wwwroot"))
                        drives.Add($@"{drive.Name}inetpub\wwwroot");
                }

                foreach (var dr in drives)
                {

                    if (File.Exists(dr))
                    {
                        ProcessFile(dr);
                    }
                    else if (Directory.Exists(dr))
                    {
                        // Recursing through the whole tree restores every renamed config under the
                        // site root, at any depth.
                        ProcessDirectory(dr);
                    }
                }
            }
            else
            {
                string myProc = value.ToLower();
                //handles 'specific' websites (or if we can ever get a list out of IIS it will work to.
                string specificSite = string.Empty;
                if (myProc.ToLower().StartsWith("core:"))
                {
                    // Everything after the first colon up to the next one is kept, e.g.
                    // "core:SiteA:x" gives "sitea"; the value is already lowercased.
                    specificSite = myProc.ToLower().Split(':').ToList()[1];
                }
                // This is also true for "core:..." values, so both the site filter and the fixed
                // module name apply; a plain "core" leaves specificSite empty, and the path filter
                // "\" then matches any module path.
                if (myProc.ToLower().StartsWith("core"))
                {
                    myProc = "labwebportalcore.dll";
                }

                bool stillWaiting = true;
                while (stillWaiting)
                {
                    // Cleared at the start of each pass and set again by any match or exception,
                    // so passes repeat every 2.5 seconds until one finds nothing.
                    stillWaiting = false;
                    try
                    {
                        foreach (Process theProcess in Process.GetProcessesByName("dotnet"))
                        {
                            foreach (ProcessModule module in theProcess.Modules)
                            {
                                // Both sides are compared in lowercase. With specificSite "sitea",
                                // only module paths containing "sitea\" match, so a folder named
                                // "siteab" is not caught.
                                if (module.ModuleName.ToLower() == myProc && module.FileName.ToLower().Contains($"{specificSite}\\"))
                                {
                                    Console.WriteLine($"{specificSite}: found at {theProcess.Id};{module.FileName}");
                                    stillWaiting = true;
                                    //rename web.config to web.config.aldanix so the application gracefully shuts down (and we can reverse the flip when we're done.).
                                    //dotnet.exe is the owner of the DLL - get working directory first to make sure we know what we're doing:
                                    var web = module.FileName.ToLower().Replace(myProc, "web.config");
                                    try
                                    {
                                        // The config path comes from replacing the module name in
                                        // the lowercased module path, e.g. "c:\...\sitea\x.dll"
                                        // becomes "c:\...\sitea\web.config". On later passes the
                                        // file is already renamed, so only the waiting message
                                        // prints.
                                        if (File.Exists(web))
                                        {
                                            // File.Move throws if the destination exists, so a
                                            // leftover .aldanix copy from an earlier run is
                                            // deleted first.
                                            if (File.Exists(web + ".aldanix"))
                                            {
                                                File.Delete(web + ".aldanix");
                                            }
                                            File.Move(web, web + ".aldanix");
                                        }
                                    }
                                    finally
                                    {
                                        Console.WriteLine($"Waiting for {theProcess.Id};{module.FileName}");
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, such as being unable to read another process's module list,
                        // keeps the loop going so the next pass retries.
                        stillWaiting = true;
                        Console.WriteLine(ex.ToString());
                    }
                    Console.WriteLine("...");
                    Thread.Sleep(2500);
                }
                Console.WriteLine("Safe Shutdown Successful");
            }
        }

        /// <summary>
        /// Depth-first: this directory's files are handled before it recurses into each
        /// subdirectory.
        /// </summary>
        public static void ProcessDirectory(string targetDirectory)
        {
            // Process the list of files found in the directory.
            string[] fileEntries = Directory.GetFiles(targetDirectory);
            foreach (string fileName in fileEntries)
                ProcessFile(fileName);

            // Recurse into subdirectories of this directory.
            string[] subdirectoryEntries = Directory.GetDirectories(targetDirectory);
            foreach (string subdirectory in subdirectoryEntries)
                ProcessDirectory(subdirectory);
        }

        public static void ProcessFile(string path)
        {
            // The match ignores case, and the new name is built from the lowercased path, so the
            // restored file's path is in lowercase.
            if (path.ToLower().EndsWith("web.config.aldanix"))
            {
                string newFile = path.ToLower().Replace("web.config.aldanix", "web.config");
                // If a web.config already exists, the .aldanix file is left in place, but the
                // message still prints.
                if (!File.Exists(newFile))
                {
                    File.Move(path, newFile);
                }
                Console.WriteLine(@"Processed file '{0}'.", newFile);
            }
        }

        /// <summary>
        /// Writes to the console first, then passes the message to Slack.PostMessage with an empty
        /// second argument; any exception from that call is swallowed.
        /// </summary>
        public static void LogIt(string message)
        {
            Console.WriteLine($"{message}");
            try
            {
                //Let Slack know what's going on.
                Slack.PostMessage(message, "");
            }
            catch
            {
                //ignore the error in case we're offline
            }
        }
        /// <summary>
        /// If Processor.ArchiveAuditTrail throws, the completion message is never logged and the
        /// exception propagates out of OnExecute.
        /// </summary>
        private static void ArchiveAuditTrail()
        {
            var p = new Processor();
            LogIt($":::::::::::::::Archiving Audit Trail!::::::::::::::::");
            p.ArchiveAuditTrail();
            LogIt($":::::::::::::::COMPLETE!::::::::::::::::");
        }

        /// <summary>
        /// Loads the CoreSettings section of the settings file into the static
        /// xDataStorage.Settings before any storage call, then finds the user in "Users", sets the
        /// new password and upserts the record. Returns false when the file or the Users storage
        /// file is missing, the user is not found, or generation or saving fails; a missing Users
        /// file produces no message.
        /// </summary>
        private static bool ChangePassword(string newPw, string userId, string filename)
        {
            //outputs confirmation of pw change
            bool output = false;
            //first, get encrypted key required to decode data
            if (File.Exists(filename))
            {
                try
                {
                    var settingsJson = JsonConvert.DeserializeObject<ExpandoObject>(
                        File.ReadAllText(filename), new ExpandoObjectConverter());
                    // Round trip: the dynamic CoreSettings node is serialized back to a JSON
                    // string, then deserialized into the typed CoreSettings class.
                    dynamic coreSettings = JsonConvert.SerializeObject(((dynamic)settingsJson).CoreSettings);
                    CoreSettings s = JsonConvert.DeserializeObject<CoreSettings>(coreSettings);
                    xDataStorage.Settings = s;

                    if (File.Exists(xDataStorage.GetRepositoryStorageFilePath("Users")))
                    {
                        UserItem theUser = null;
                        IEnumerable<UserItem> users = xDataStorage.GetAll<UserItem>("Users");
                        try
                        {
                            // Exact, case-sensitive match on UserName; if names are duplicated,
                            // the first one wins.
                            theUser = users.Where(x => x.UserName == userId).FirstOrDefault();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine($"{ex.Message}.");
                            return output;
                        }
                        if (theUser == null)
                        {
                            return output;
                        }
                        Console.WriteLine($"Found {theUser.UserName}.");

                        string password = TK5Cryptography.DecodeString(newPw);
                        output = ChangePassword(theUser, password);

                        if (!output)
                        {
                            Console.WriteLine("ERROR: generation new password.");
                        }

                        Console.WriteLine("Flushing data.");
                        if (output)
                        {
                            // The record is saved only after the in-memory password change
                            // succeeded, so a failed generation writes nothing.
                            output = xDataStorage.Upsert<UserItem>("Users", theUser);
                        }

                        if (!output)
                        {
                            Console.WriteLine("ERROR: Password change failed.");
                        }

                        Console.WriteLine("Complete.");
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    output = false;
                }
            }
            else
            {
                Console.WriteLine($"{filename} not found.  Halting.");
                output = false;
            }

            return output;
        }

        //Modified from AuthorizationService - do not change or updates won't work.
        private static bool ChangePassword(UserItem completeUser, string newPassword)
        {
            // Creates a PasswordItem with a fresh 32-byte salt and its hash, makes it current and
            // appends it to PasswordHistory; it returns false only if one of these steps throws.
            var ok = false;
            try
            {
                string salt = GenerateRandomString(32);
                var encryptedPw = EncryptPassword(newPassword, salt);
                var passwordItem = new PasswordItem { Password = encryptedPw, PasswordSalt = salt, DateAdded = DateTime.Now };
                completeUser.Password = passwordItem;
                completeUser.PasswordHistory.Add(passwordItem);
                ok = true;
            }
            catch (Exception ex)
            {
                ok = false;
                Console.WriteLine(ex.Message);
            }
            return ok;
        }

        /// <summary>
        /// The salt is base64-decoded back to raw bytes, the password is encoded as UTF-32 (four
        /// bytes per character), salt bytes come first, and MD5 produces a 16-byte digest returned
        /// as 24 base64 characters. For example, an 8-character password hashes 32 + 32 = 64 bytes.
        /// Changing the encoding or the order gives a different result for the same input.
        /// </summary>
        private static string EncryptPassword(string password, string salt)
        {
            using (var md5 = MD5.Create())
            {
                byte[] saltBytes = Convert.FromBase64String(salt);
                byte[] passBytes = Encoding.UTF32.GetBytes(password);
                var combinedBytes = saltBytes.Concat(passBytes).ToArray();
                byte[] computedHash = md5.ComputeHash(combinedBytes);
                return Convert.ToBase64String(computedHash);
            }
        }

        /// <summary> generates a random string of format totally base-64 of size byteLength </summary>
        private static string GenerateRandomString(int byteLength = 32)
        {
            // 32 random bytes encode to 44 base64 characters, 43 plus one '=' pad, which
            // EncryptPassword decodes back to the same 32 bytes.
            var passwordSaltGenerator = RandomNumberGenerator.Create();
            byte[] passwordSaltBytes = new byte[byteLength]; // 32 bytes = 256 bits
            passwordSaltGenerator.GetBytes(passwordSaltBytes);
            string randomString = Convert.ToBase64String(passwordSaltBytes);
            return randomString;
        }

        /// <summary>
        /// A dotted path such as "A.B.C" walks the A and B objects and removes key C from B. A
        /// missing intermediate key throws KeyNotFoundException, and an intermediate array throws
        /// InvalidCastException, neither caught here. A missing final key leaves the data
        /// unchanged, but the file is still rewritten and true is returned.
        /// </summary>
        private static bool RemoveFromObject(string remove, string filename)
        {
            var output = false;
            if (File.Exists(filename))
            {
                Console.WriteLine($"Found {filename} - removing values...");
                string text = File.ReadAllText(filename);
                // Convert.ToChar(".") is just the '.' separator; keys that contain dots cannot be
                // addressed.
                List<string> settings = remove.Split(Convert.ToChar(".")).ToList();
                //https://stackoverflow.com/questions/29970283/expand-and-object-expandoobject-with-a-list-equals-null-in-dictionary-key
                dynamic dynamicObject = JsonConvert.DeserializeObject<ExpandoObject>(
                    text, new ExpandoObjectConverter());
                IDictionary<string, object> data = (IDictionary<string, object>)dynamicObject;
                for (int i = 0; i < settings.Count - 1; i++)
                {
                    data = (IDictionary<string, object>)data[settings[i]];
                }
                data.Remove(settings[settings.Count - 1]);
                // The whole file is rewritten with indented formatting, replacing its original
                // layout.
                string json = JsonConvert.SerializeObject(dynamicObject, Formatting.Indented);
                File.WriteAllText(filename, json);
                output = true;
            }
            else
            {
                Console.WriteLine($"{filename} not found.  Halting.");
            }
            return output;
        }
        /// <summary>
        /// Ordinal text replacement over the raw file, with no JSON awareness: every occurrence is
        /// replaced, inside keys too. An empty find value makes string.Replace throw
        /// ArgumentException.
        /// </summary>
        private static bool FindAndReplace(string find, string replace, string filename)
        {
            var output = false;
            if (File.Exists(filename))
            {
                Console.WriteLine($"Found {filename} - replacing values...");
                string text = File.ReadAllText(filename).Replace(find, replace);
                File.WriteAllText(filename, text);
                output = true;
            }
            else
            {
                Console.WriteLine($"{filename} not found.  Halting.");
            }
            return output;
        }

        /// <summary>
        /// Errors from LoopData are caught and printed, and the file is rewritten either way,
        /// reformatted even when nothing changed.
        /// </summary>
        private static bool ParseAndModify(string settingName, string data, string filename)
        {
            var output = false;
            if (File.Exists(filename))
            {
                Console.WriteLine($"Found {filename} - modifying {settingName}...");
                string text = File.ReadAllText(filename);
                List<string> settings = settingName.Split(Convert.ToChar(".")).ToList();
                //https://stackoverflow.com/questions/29970283/expand-and-object-expandoobject-with-a-list-equals-null-in-dictionary-key
                dynamic dynamicObject = JsonConvert.DeserializeObject<ExpandoObject>(
                    text, new ExpandoObjectConverter());
                try
                {
                    IDictionary<string, object> dataDictionary = (IDictionary<string, object>)dynamicObject;
                    LoopData(dataDictionary, settings, 0, settingName, data);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }

                string json = JsonConvert.SerializeObject(dynamicObject, Formatting.Indented);
                File.WriteAllText(filename, json);
                output = true;
            }
            else
            {
                Console.WriteLine($"{filename} not found.  Halting.");
            }
            return output;
        }

        /// <summary>
        /// Sets the value at a dotted path, converting the input to the runtime type of the
        /// existing value. For "Logging.LogLevel.Default", depth 0 finds Logging as an object and
        /// looks inside for LogLevel. Because LogLevel is an object too, it recurses at depth 1 and
        /// finds Default inside LogLevel; a string there is replaced. A missing key at any level
        /// returns without change or message.
        /// </summary>
        private static void LoopData(IDictionary<string, object> data, List<string> settings, int depth, string settingName, string settingValue)
        {
            if (settings.Count < depth)
            {
                //should never hit this unless depth never found
                Console.WriteLine($"+++ DIDN'T FIND {settingName}");
                return;
            }

            if (data.ContainsKey(settings[depth].ToString()))
            {

                object thisVal = data[settings[depth].ToString()];
                // Cases match on the full type name. ExpandoObjectConverter yields Int64 for JSON
                // integers, while booleans and doubles reach the default case and stay unchanged.
                switch (thisVal.GetType().ToString())
                {
                    case "System.String":
                        data[settings[depth].ToString()] = settingValue;
                        Console.WriteLine($"Modified {settingName} - Done!");
                        break;
                    case "System.Int32":
                        // Convert.ToInt32 throws on non-numeric or out-of-range input, which
                        // ParseAndModify catches before rewriting the file unchanged.
                        data[settings[depth].ToString()] = Convert.ToInt32(settingValue);
                        Console.WriteLine($"Modified {settingName} - Done!");
                        break;
                    case "System.Int64":
                        data[settings[depth].ToString()] = Convert.ToInt64(settingValue);
                        Console.WriteLine($"Modified {settingName} - Done!");
                        break;
                    case "System.Dynamic.ExpandoObject":
                        IDictionary<string, object> newobj = (IDictionary<string, object>)thisVal;
                        // Reads the next path segment; if the path ends at an object,
                        // settings[depth + 1] is out of range and throws, which the caller
                        // catches.
                        if (!newobj.ContainsKey(settings[depth + 1]))
                        {
                            //something bad happened.
                            break;
                        }
                        switch (newobj[settings[depth + 1]].GetType().ToString())
                        {
                            case "System.String":
                                newobj[settings[depth + 1]] = settingValue;
                                Console.WriteLine($"Modified {settingName} - Done!");
                                break;
                            case "System.Int32":
                                newobj[settings[depth + 1]] = Convert.ToInt32(settingValue);
                                Console.WriteLine($"Modified {settingName} - Done!");
                                break;
                            case "System.Int64":
                                newobj[settings[depth + 1]] = Convert.ToInt64(settingValue);
                                Console.WriteLine($"Modified {settingName} - Done!");
                                break;
                            default:
                                LoopData(newobj, settings, depth + 1, settingName, settingValue);
                                break;
                        }
                        break;
                    // JSON arrays arrive as List<object>. Only the first element is addressed, and
                    // it must be an object: an empty array or an array of scalars throws. The new
                    // value is always stored as a string.
                    case "System.Collections.Generic.List`1[System.Object]":
                        List<object> list = (List<object>)thisVal;
                        IDictionary<string, object> values = (IDictionary<string, object>)list[0];
                        if (values.ContainsKey(settings[depth + 1]))
                        {
                            values[settings[depth + 1]] = settingValue;
                            Console.WriteLine($"Modified {settingName} - Done!");
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
