// Replacement for the toolkit library OHM.UnityToolkit (inventory: typed ids, transaction units, counts): small, written from its callers.
using System;
using System.Collections.Generic;

namespace OHM.UnityToolkit.Inventory
{
	[Serializable]
	public class TUTypeStrId<TCategory>
	{
		public TCategory category;
		public string id;

		public TUTypeStrId(TCategory category, string id)
		{
			this.category = category;
			this.id = id;
		}

		public override bool Equals(object obj)
		{
			return obj is TUTypeStrId<TCategory> o
				&& EqualityComparer<TCategory>.Default.Equals(category, o.category)
				&& (id ?? "") == (o.id ?? "");
		}

		public override int GetHashCode() => HashCode.Combine(category, id ?? "");
	}

	[Serializable]
	public class TransactionUnit<TType>
	{
		public TType type;
		public int count;

		public TransactionUnit(TType type, int count)
		{
			this.type = type;
			this.count = count;
		}
	}

	[Serializable]
	public class TransactionUnitList<TU> { }

	/// <summary>Counts per type, kept in a serialized list so it survives JsonUtility.</summary>
	[Serializable]
	public class Inventory<TType>
	{
		public List<TransactionUnit<TType>> items = new List<TransactionUnit<TType>>();

		private TransactionUnit<TType> Find(TType type) => items.Find(u => EqualityComparer<TType>.Default.Equals(u.type, type));

		public int GetCount(TType type) => Find(type)?.count ?? 0;

		public void SetCount(TType type, int count)
		{
			var unit = Find(type);
			if (unit == null)
				items.Add(new TransactionUnit<TType>(type, count));
			else
				unit.count = count;
		}

		public void AddReward(TType type, int count) => SetCount(type, GetCount(type) + count);
	}
}
