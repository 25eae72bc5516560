/*
 * Wraps a parsed JSON object that maps each currency code to a nested object of per-store amounts,
 * and reads one of those amounts as an int. The string constructor parses the text with MiniJSON
 * and then delegates to the dictionary constructor.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

namespace QuateMex {
    public class Balance {
        private Dictionary<string, object> jsonValue;

        public Balance(Dictionary<string, object> jsonValue) {
            this.jsonValue = jsonValue;
        }

        public Balance(string json) : this((Dictionary<string, object>)Json.Deserialize(json)) { }

        public override string ToString() {
            return Json.Serialize(this.jsonValue);
        }

        public int GetBalance(string currencyCode, string storeType) {
            try {
                object balances;
                // A key missing at either level counts as a zero balance rather than an error.
                if (!this.jsonValue.TryGetValue(currencyCode, out balances)) {
                    return 0;
                }
                object balance;
                if (!((Dictionary<string, object>)balances).TryGetValue(storeType, out balance)) {
                    return 0;
                }
                // MiniJSON gives numbers as Int64 or Double, and a direct unbox to int would
                // reject those, so they are converted instead (12.0 becomes 12). Any bad cast ends
                // up as an InvalidOperationException.
                if(balance is Int64 || balance is Double) {
                    return Convert.ToInt32(balance);
                } else {
                    return (int)balance;
                }
            } catch (Exception e) {
                throw new InvalidOperationException("invalid JSON", e);
            }
        }
    }
}
