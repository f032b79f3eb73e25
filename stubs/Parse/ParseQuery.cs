// Stand-in for the Parse SDK's queries over the in-process store. Each call returns a new query;
// rows the signed-in user may not read are left out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		string className;
		List<Func<Dictionary<string, object>, bool>> tests = new List<Func<Dictionary<string, object>, bool>>();
		string order;
		int limit = 100;

		internal ParseQuery(string className) { this.className = className; }

		ParseQuery<T> With(Func<Dictionary<string, object>, bool> test, string orderBy, int max)
		{
			ParseQuery<T> q = new ParseQuery<T>(className) { tests = new List<Func<Dictionary<string, object>, bool>>(tests), order = orderBy ?? order, limit = max };
			if (test != null) q.tests.Add(test);
			return q;
		}

		/// <summary>Users and other objects compare by objectId, numbers by value.</summary>
		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			string wanted = Store.Key(Store.Encode(value));
			return With(r => Store.Key(Store.Field(r, key)) == wanted, null, limit);
		}

		/// <summary>Numbers and dates (createdAt too).</summary>
		public ParseQuery<T> WhereGreaterThan(string key, object value)
		{
			double? than = Store.Num(Store.Encode(value));
			return With(r => Store.Num(Store.Field(r, key)) > than, null, limit);
		}

		public ParseQuery<T> OrderByDescending(string key) { return With(null, key, limit); }

		public ParseQuery<T> Limit(int count) { return With(null, null, count); }

		/// <summary>This query's conditions and any one of the given queries'.</summary>
		public ParseQuery<T> Or(IEnumerable<ParseQuery<T>> queries)
		{
			List<ParseQuery<T>> any = queries.ToList();
			return With(r => any.Any(q => q.Matches(r)), null, limit);
		}

		bool Matches(Dictionary<string, object> row) { return tests.All(t => t(row)) && Store.Allowed(row, "read"); }

		List<T> Results()
		{
			IEnumerable<Dictionary<string, object>> rows = Store.Rows(className).Where(Matches);
			if (order != null) rows = rows.OrderByDescending(r => Store.Num(Store.Field(r, order)) ?? double.MinValue);
			return rows.Take(limit).Select(r => (T)ParseObject.FromRow(className, r)).ToList();
		}

		public Task<IEnumerable<T>> FindAsync() { return Store.Run(() => (IEnumerable<T>)Results()); }

		public Task<T> FirstAsync()
		{
			return Store.Run(() =>
			{
				T first = With(null, null, 1).Results().FirstOrDefault();
				if (first == null) throw new ParseException("no results matched the query.");
				return first;
			});
		}

		public Task<int> CountAsync() { return Store.Run(() => Store.Rows(className).Count(Matches)); }
	}
}
