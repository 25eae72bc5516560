/*
 * Initializes GrowthPush push notifications when enabled. A disabled call returns without touching
 * the SDK; an enabled call switches the environment to Production, initializes, then requests a
 * device token with the sender id.
 */
using UnityEngine;

namespace Galvezo.Utility
{
    public static class GrowthPushHandler
    {
        private static GrowthPush.Environment environment = GrowthPush.Environment.Development;
 
        public static void Initialized(bool enabled, string applicationId, string credentialId, string senderId)
        {
            if (enabled == false)
            {
                return;
            }

            environment = GrowthPush.Environment.Production;
            
            // Initialize comes before RequestDeviceToken.
            GrowthPush.GetInstance().Initialize(applicationId, credentialId, environment);
            GrowthPush.GetInstance().RequestDeviceToken(senderId);
        }
    }
}
