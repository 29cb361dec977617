// Stands in for the native secure-value plug-in (CSecureVar) behind src/TORRALOR/GartaLia.cs: keeps each value by handle in managed memory.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace TORRALOR
{
	public static class CSecureVar
	{
		// Values live here by handle; the wrappers' finalizers release them from the GC thread.
		static readonly ConcurrentDictionary<long, long> s_integers = new ConcurrentDictionary<long, long>();
		static readonly ConcurrentDictionary<long, double> s_reals = new ConcurrentDictionary<long, double>();
		static long s_lastHandle;

		// Type codes as the wrappers pass them: 1 byte, 2 short, 3 int, 5 long keep integers; 6 float, 7 double keep reals.
		public static long ctsvar(int type)
		{
			long handle = Interlocked.Increment(ref s_lastHandle);
			if (type >= 6) s_reals[handle] = 0;
			else s_integers[handle] = 0;
			return handle;
		}

		public static void rlsvar(long handle)
		{
			long l;
			double d;
			s_integers.TryRemove(handle, out l);
			s_reals.TryRemove(handle, out d);
		}

		// A released or unknown handle reads 0 and refuses changes.
		public static long getnvl(long handle) { long v; return s_integers.TryGetValue(handle, out v) ? v : 0; }
		public static bool setnvl(long handle, long value) { return Update(s_integers, handle, v => value); }
		public static bool nvlad(long handle, long value) { return Update(s_integers, handle, v => v + value); }
		public static bool nvlsu(long handle, long value) { return Update(s_integers, handle, v => v - value); }

		public static double getdvl(long handle) { double v; return s_reals.TryGetValue(handle, out v) ? v : 0; }
		public static bool setdvl(long handle, double value) { return Update(s_reals, handle, v => value); }
		public static bool dvlad(long handle, double value) { return Update(s_reals, handle, v => v + value); }
		public static bool dvlsu(long handle, double value) { return Update(s_reals, handle, v => v - value); }

		public static float getfvl(long handle) { return (float)getdvl(handle); }
		public static bool setfvl(long handle, float value) { return setdvl(handle, (float)value); }
		public static bool fvlad(long handle, float value) { return Update(s_reals, handle, v => (float)((float)v + value)); }
		public static bool fvlsu(long handle, float value) { return Update(s_reals, handle, v => (float)((float)v - value)); }

		static bool Update<T>(ConcurrentDictionary<long, T> store, long handle, Func<T, T> change)
		{
			T old;
			while (store.TryGetValue(handle, out old))
				if (store.TryUpdate(handle, change(old), old)) return true;
			return false;
		}
	}
}
