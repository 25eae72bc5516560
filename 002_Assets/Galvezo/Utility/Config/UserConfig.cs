/*
 * Keeps a name and code pair as JSON in a file named user.dat under
 * Application.temporaryCachePath. Write replaces the file, TryRead parses it, and Exists and
 * Delete check or remove it. TryRead removes a file it cannot read or parse, so bad data is
 * discarded rather than retried.
 */
using System;
using System.IO;
using UnityEngine;

namespace Galvezo.Utility.Config
{
    public static class UserConfig
    {
        /// <summary>
        /// Marked Serializable so JsonUtility writes and reads its public fields.
        /// </summary>
        [Serializable]
        private struct User
        {
            public string name;
            public string code;
        }

        private static string filePath = Path.Combine(Application.temporaryCachePath, "user.dat");
        
        public static bool Exists()
        {
            return File.Exists(filePath);
        }
        
        public static void Delete()
        {
            if (Exists() == true)
            {
                File.Delete(filePath);   
            }
        }

        public static void Write(string name, string code)
        {
            User user = new User()
            {
                name = name,
                code = code
            };

            string jsonString = JsonUtility.ToJson(user);
            // The false argument means the file is overwritten rather than appended to.
            using (StreamWriter sr = new StreamWriter(filePath, false))
            {
                sr.Write(jsonString);
                sr.Flush();
                sr.Close();    
            }
        }

        public static bool TryRead(out string name, out string code)
        {
            // Without a file both outputs are empty strings and the result is false.
            if (Exists() == false)
            {
                name = string.Empty;
                code = string.Empty;
                
                return false;
            }
            
            var user = new User();
            try
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    user = JsonUtility.FromJson<User>(sr.ReadToEnd());
                    sr.Close();    
                }
            }
            catch
            {
                name = string.Empty;
                code = string.Empty;
                
                // A file that fails to read or parse is deleted, so the next TryRead finds no file
                // and returns false at once.
                Delete();
                
                return false;
            }

            // After a successful parse a field absent from the JSON stays at its default null.
            name = user.name;
            code = user.code;
            
            return true;
        }
    }
}
