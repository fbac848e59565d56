/*
 * Keyed store of Translation values: check, set, get and remove.
 */
using UnityEngine;

namespace Translation {
	public interface ITranslatable {
		bool Contains(string key);
		void Set( string key, Translation translation );
		Translation Get( string key );
		void Remove( string key );
	}
}
