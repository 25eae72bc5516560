/*
 * Holds the serializable connection settings: access token, base URL, export URLs, public key and
 * a device-tracking switch. The copy constructor round-trips another instance through Unity's
 * `JsonUtility`, so the copy carries the public serialized fields.
 */
using System;
using UnityEngine;

namespace QuateMex
{
    [Serializable]
    public class LinkConfig
    {
        public string LinkAccessToken;
        public string LinkBaseUrl;
        public string[] LinkExportUrls;
        public string Base64PublicKey;
        public bool EnableDeviceTracking;

        public LinkConfig(
            string linkAccessToken = null, string linkBaseUrl = null, string[] linkExportUrls = null,
            string base64PublicKey = null, bool enableDeviceTracking = true
        )
        {
            LinkAccessToken = linkAccessToken;
            LinkBaseUrl = linkBaseUrl;
            // A null argument becomes an empty array, so this constructor never leaves
            // `LinkExportUrls` null.
            LinkExportUrls = linkExportUrls ?? new string[] { };
            Base64PublicKey = base64PublicKey;
            EnableDeviceTracking = enableDeviceTracking;
        }

        public LinkConfig(LinkConfig other)
        {
            // Serializing and then overwriting copies the public fields into this new instance,
            // including the `LinkExportUrls` array contents.
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(other), this);
        }

        /// <summary>
        /// Returns the fixed value "android" whatever the config holds.
        /// </summary>
        public String OSName
        {
            get
            {
                return "android";
            }
        }
    }
}
