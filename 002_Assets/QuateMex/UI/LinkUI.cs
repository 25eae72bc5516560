/*
 * Abstract front end for the prompts the linking and purchase flows need: notices, email and
 * password backup, restore-token entry, age input and a parental-control check. Each prompt is
 * asynchronous and returns its result through a delegate. Every delegate except
 * ShowEmailBackupCallback starts with a bool saying whether the user confirmed or permitted.
 */
using System;
using QuateMex.UI.Impl;
using UnityEngine;

namespace QuateMex.UI {
    public abstract class LinkUI {
        public delegate void CheckParentalControlCallback(bool isPermitted);

        public delegate void CreateEmailBackupCallback(bool isYes, string email);

        public delegate void InputAgeCallback(bool isYes, int year, int month);

        public delegate void InputLinkRestoreTokenCallback(bool isYes, string linkRestoreToken);

        public delegate void RegisterPasswordBackupCallback(bool isYes, string userPassword);

        public delegate void RestoreWithEmailBackupCallback(bool isYes, string email, string passcode);

        public delegate void RestoreWithPasswordBackupCallback(bool isYes, string userPassword, string generatedPassword);

        /// <summary>
        /// Receives a command string chosen by the implementation, such as "regenerate" or "delete"
        /// in LinkUIImpl, or null.
        /// </summary>
        public delegate void ShowEmailBackupCallback(string commandName);

        private static LinkUI instance;

        /// <summary>
        /// Created lazily on first access, always as a LinkUIImpl. The field is private, so only
        /// this getter ever assigns it.
        /// </summary>
        public static LinkUI Instance {
            get {
                return instance ?? (instance = new LinkUIImpl());
            }
        }

        public abstract void ShowNotice(string title, string message, Action callback = null);

        public abstract void CreateEmailBackup(CreateEmailBackupCallback callback);

        public abstract void ShowEmailBackup(string email, ShowEmailBackupCallback callback);

        public abstract void RestoreWithEmailBackup(RestoreWithEmailBackupCallback callback);

        public abstract void RegisterPasswordBackup(RegisterPasswordBackupCallback callback);

        public abstract void RestoreWithPasswordBackup(RestoreWithPasswordBackupCallback callback);

        public abstract void InputLinkRestoreToken(InputLinkRestoreTokenCallback callback);

        public abstract void InputAge(InputAgeCallback callback);

        public abstract void CheckParentalControl(CheckParentalControlCallback callback);

        }
}
