using System;
using System.Collections.Specialized;
using net.taltaza.adql;

namespace net.taltaza.adql.query.xml
{
	public class ConflictManager
	{
		public static selectType EnsureUniqueColumnNames(selectType select, ExecPlan plan, string target, StringDictionary modifiedAliases)
		{
			throw new NotImplementedException("issue 7: ConflictManager.EnsureUniqueColumnNames");
		}
		public static selectType CleanLastNodeQuery(selectType select, string qry)
		{
			throw new NotImplementedException("issue 7: ConflictManager.CleanLastNodeQuery");
		}
	}
}
