/*
 * Wraps one string as a typed identifier whose equality, hash, order and == and != operators all
 * depend only on the wrapped text.
 */
using System;
using System.Runtime.CompilerServices;

namespace SolteRex {
	public sealed class QuestEpisodeID :
		ICloneable,
		IComparable<QuestEpisodeID>,
		IEquatable<QuestEpisodeID> {
		public string Value { get; private set; }

		public QuestEpisodeID(string x) {
			Value = x;
		}

		public object Clone() {
			return new QuestEpisodeID(Value);
		}

		/// <summary>
		/// Returns an empty string for a null Value, so a null Value and "" print the same yet
		/// compare unequal.
		/// </summary>
		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(QuestEpisodeID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is QuestEpisodeID ? Equals((QuestEpisodeID)o) : false;
		}

		/// <summary>
		/// Returns false for a null argument; otherwise uses ordinal text equality, so "E1" and
		/// "e1" differ.
		/// </summary>
		public bool Equals(QuestEpisodeID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		public static bool operator ==(QuestEpisodeID x, QuestEpisodeID y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		public static bool operator !=(QuestEpisodeID x, QuestEpisodeID y) {
			return !(x == y);
		}
	}
}
