/*
 * Account data with a field-by-field value comparison and a matching hash-based equality comparer.
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc {
  public class Account {
    [SerializeInfo("ID", false)]
    public int ID { set; get; }

    [SerializeInfo("Name", false)]
    public string Name { set; get; }

    [SerializeInfo("Code", false)]
    public string Code { set; get; }

    /// <summary>
    /// Equal only when ID, Name and Code all match; a null argument throws NullReferenceException.
    /// </summary>
    public bool EqualsValue(Account account) {
      if (ID != account.ID) {
        return false;
      }

      if (Name != account.Name) {
        return false;
      }

      if (Code != account.Code) {
        return false;
      }

      return true;
    }

    public class AccountEqualityComparer : EqualityComparer<Account> {
      public override bool Equals(Account v1, Account v2) {
        return v1.EqualsValue(v2);
      }
      public override int GetHashCode(Account account) {
        // Combines the fields with the factor 31, wrapping on overflow; e.g. ID 1 with null Name
        // and Code gives 1*31*31 = 961.
        unchecked {
          int hash = account.ID;
          hash = hash * 31 + (account.Name != null ? account.Name.GetHashCode() : 0);
          hash = hash * 31 + (account.Code != null ? account.Code.GetHashCode() : 0);
          return hash;
        }
      }
    }
  }
}
