/*
 * Minimal untyped collection contract: a storage is enumerated non-generically and accepts any
 * object to add or remove.
 */
using System.Collections;
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base
{
	public interface IStorage : IEnumerable
	{
		void Add(object item);
		void Remove(object item);
	}
}
