/*
 * ScriptableObject asset holding a list of server host settings selectable in the editor. Sort
 * reorders that list by one field of NetworkHostData, picked by index through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Galvezo.Utility;
using UnityEngine;

namespace Galvezo.Utility.Config
{
    [CreateAssetMenu(menuName = "ScriptableObject/ConnectionServerList",
        fileName = "ConnectionServerList",
        order = 0)]
    public class ConnectionServerList : ScriptableObject
    {
        public List<NetworkHostData> settings = new List<NetworkHostData>();

        public void Sort(int column)
        {
            // The column indexes the array GetFields returns for NetworkHostData; an index outside
            // that array throws.
            FieldInfo field = typeof(NetworkHostData).GetFields()[column];
            // OrderBy compares the boxed field values with the default comparer and builds a new
            // list that replaces the old one; equal values keep their previous order.
            this.settings = this.settings.OrderBy(x => field.GetValue(x)).ToList();
        }
    }
}
