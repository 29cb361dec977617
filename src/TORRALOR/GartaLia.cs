/*
 * Six classes each keep one numeric value (byte, short, int, long, float or double) behind an
 * Int64 handle from CSecureVar.ctsvar, rather than in a plain field. The constructor asks ctsvar
 * for a handle using the class's own type code, and the value constructor then stores its argument
 * through set. From then on get, set, add and sub only pass that handle, with a value, to
 * CSecureVar. The byte, short, int and long classes share the getnvl, setnvl, nvlad and nvlsu
 * calls and cast results back to their own width, while float and double use their own call
 * families. The finalizer hands the handle back through rlsvar.
 */
using UnityEngine;
using System;

namespace TORRALOR
{
	/// <summary>
	/// 만들어진 클래스에서의 허용 데이터 타입들
	/// byte, short, int, long
	/// float, double
	/// </summary>
	public class CSecureByte
	{
		/// <summary>
		/// Type code that ctsvar receives when the handle is allocated; each wrapper passes a
		/// different code: 1 for byte, 2 short, 3 int, 5 long, 6 float, 7 double.
		/// </summary>
		private const int CONST_VARIABLE_BYTE = 1;

		/// <summary>
		/// Holds the handle that ctsvar returned; every later CSecureVar call in this class
		/// receives it, and it is 0 only until the constructor assigns it.
		/// </summary>
		private Int64 m_handle = 0;

		//////////////////////////////////////////////////////////////////////////
		public CSecureByte()
		{
			m_handle = CSecureVar.ctsvar(CONST_VARIABLE_BYTE);
		}
		//////////////////////////////////////////////////////////////////////////
		public CSecureByte(byte value)
		{
			// The handle is allocated before set runs, because set passes m_handle to setnvl and
			// needs the handle the constructor just obtained.
			m_handle = CSecureVar.ctsvar(CONST_VARIABLE_BYTE);
			set(value);
		}
		//////////////////////////////////////////////////////////////////////////
		~CSecureByte()
		{
			// This finalizer is the only place the handle goes back to rlsvar; the class has no
			// Dispose, so the handle is released only when the garbage collector finalizes the
			// object.
			CSecureVar.rlsvar(m_handle);
		}
		//////////////////////////////////////////////////////////////////////////
		public byte get()
		{
			// The result of getnvl is narrowed with an explicit cast; in the default unchecked
			// context a value outside the byte range keeps only its low 8 bits, so 300 would read
			// as 44.
			return (byte)CSecureVar.getnvl(m_handle);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean set(byte value)
		{
			// Returns the Boolean from setnvl unchanged, so callers see the same success result
			// that CSecureVar reports.
			return CSecureVar.setnvl(m_handle, value);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean add(byte value)
		{
			// The delta goes to nvlad, and sub's goes to nvlsu, so the stored value changes
			// without this class reading it back first; the Boolean result is passed on as it
			// comes.
			return CSecureVar.nvlad(m_handle, value);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean sub(byte value)
		{
			return CSecureVar.nvlsu(m_handle, value);
		}
	}

	public class CSecureShort
	{
		private const int CONST_VARIABLE_SHORT = 2;

		private Int64 m_handle = 0;

		//////////////////////////////////////////////////////////////////////////
		public CSecureShort()
		{
			m_handle = CSecureVar.ctsvar(CONST_VARIABLE_SHORT);
		}
		//////////////////////////////////////////////////////////////////////////
		public CSecureShort(Int16 value)
		{
			m_handle = CSecureVar.ctsvar(CONST_VARIABLE_SHORT);
			set(value);
		}
		//////////////////////////////////////////////////////////////////////////
		~CSecureShort()
		{
			CSecureVar.rlsvar(m_handle);
		}
		//////////////////////////////////////////////////////////////////////////
		public short get()
		{
			// Uses the same getnvl call as the other integer wrappers and narrows the result to 16
			// bits, so a stored 70000 would read as 4464.
			return (Int16)CSecureVar.getnvl(m_handle);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean set(Int16 value)
		{
			return CSecureVar.setnvl(m_handle, value);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean add(Int16 value)
		{
			return CSecureVar.nvlad(m_handle, value);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean sub(Int16 value)
		{
			return CSecureVar.nvlsu(m_handle, value);
		}
	}

	public class CSecureInt
	{
		private const int CONST_VARIABLE_INT = 3;

		private Int64 m_handle = 0;

		//////////////////////////////////////////////////////////////////////////
		public CSecureInt()
		{
			// Uses type code 3, which makes this handle hold an int-sized value.
			m_handle = CSecureVar.ctsvar(CONST_VARIABLE_INT);
		}
		//////////////////////////////////////////////////////////////////////////
		public CSecureInt(Int32 value)
		{
			m_handle = CSecureVar.ctsvar(CONST_VARIABLE_INT);
			set(value);
		}
		//////////////////////////////////////////////////////////////////////////
		public CSecureInt(CSecureInt sInt)
		{
			// The copy allocates its own handle and stores the source's current value, so the
			// two objects hold separate stored values.
			this.m_handle = CSecureVar.ctsvar(CONST_VARIABLE_INT);
			set(sInt.get());
		}
		//////////////////////////////////////////////////////////////////////////
		~CSecureInt()
		{
			CSecureVar.rlsvar(m_handle);
		}
		//////////////////////////////////////////////////////////////////////////
		public Int32 get()
		{
			// The result is narrowed to 32 bits, so values above Int32.MaxValue would wrap under
			// the default unchecked cast.
			return (Int32)CSecureVar.getnvl(m_handle);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean set(Int32 value)
		{
			return CSecureVar.setnvl(m_handle, value);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean add(Int32 value)
		{
			return CSecureVar.nvlad(m_handle, value);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean sub(Int32 value)
		{
			return CSecureVar.nvlsu(m_handle, value);
		}
	}

	public class CSecureLong
	{
		/// <summary>
		/// Code 5 marks a 64-bit value; this is the only integer wrapper whose get returns getnvl's
		/// result without a cast.
		/// </summary>
		private const int CONST_VARIABLE_BIGINT = 5;

		private Int64 m_handle = 0;

		//////////////////////////////////////////////////////////////////////////
		public CSecureLong()
		{
			m_handle = CSecureVar.ctsvar(CONST_VARIABLE_BIGINT);
		}
		//////////////////////////////////////////////////////////////////////////
		public CSecureLong(Int64 value)
		{
			m_handle = CSecureVar.ctsvar(CONST_VARIABLE_BIGINT);
			set(value);
		}
		//////////////////////////////////////////////////////////////////////////
		~CSecureLong()
		{
			CSecureVar.rlsvar(m_handle);
		}
		//////////////////////////////////////////////////////////////////////////
		public Int64 get()
		{
			// No cast is needed here because the result of getnvl is already used as an Int64.
			return CSecureVar.getnvl(m_handle);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean set(Int64 value)
		{
			return CSecureVar.setnvl(m_handle, value);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean add(Int64 value)
		{
			return CSecureVar.nvlad(m_handle, value);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean sub(Int64 value)
		{
			return CSecureVar.nvlsu(m_handle, value);
		}
	}

	public class CSecureFloat
	{
		/// <summary>
		/// Float values go through the getfvl, setfvl, fvlad and fvlsu calls instead of the integer
		/// nvl family, so no integer cast is applied.
		/// </summary>
		private const int CONST_VARIABLE_FLOAT = 6;

		private Int64 m_handle = 0;

		//////////////////////////////////////////////////////////////////////////
		public CSecureFloat()
		{
			m_handle = CSecureVar.ctsvar(CONST_VARIABLE_FLOAT);
		}
		//////////////////////////////////////////////////////////////////////////
		public CSecureFloat(float value)
		{
			m_handle = CSecureVar.ctsvar(CONST_VARIABLE_FLOAT);
			set(value);
		}
		//////////////////////////////////////////////////////////////////////////
		~CSecureFloat()
		{
			CSecureVar.rlsvar(m_handle);
		}
		//////////////////////////////////////////////////////////////////////////
		public float get()
		{
			// Reads the value through getfvl, which takes the same Int64 handle as the integer
			// calls.
			return CSecureVar.getfvl(m_handle);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean set(float value)
		{
			return CSecureVar.setfvl(m_handle, value);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean add(float value)
		{
			return CSecureVar.fvlad(m_handle, value);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean sub(float value)
		{
			return CSecureVar.fvlsu(m_handle, value);
		}
	}

	/// <summary>
	/// With no access modifier this class is internal to its assembly, unlike the five public
	/// wrappers above it.
	/// </summary>
	class CSecureDouble
	{
		private const int CONST_VARIABLE_DOUBLE = 7;

		private Int64 m_handle = 0;

		//////////////////////////////////////////////////////////////////////////
		public CSecureDouble()
		{
			m_handle = CSecureVar.ctsvar(CONST_VARIABLE_DOUBLE);
		}
		//////////////////////////////////////////////////////////////////////////
		public CSecureDouble(double value)
		{
			m_handle = CSecureVar.ctsvar(CONST_VARIABLE_DOUBLE);
			set(value);
		}
		//////////////////////////////////////////////////////////////////////////
		~CSecureDouble()
		{
			CSecureVar.rlsvar(m_handle);
		}
		//////////////////////////////////////////////////////////////////////////
		public double get()
		{
			// The double wrapper reads and writes through getdvl, setdvl, dvlad and dvlsu, which
			// mirror the float calls.
			return CSecureVar.getdvl(m_handle);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean set(double value)
		{
			return CSecureVar.setdvl(m_handle, value);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean add(double value)
		{
			return CSecureVar.dvlad(m_handle, value);
		}
		//////////////////////////////////////////////////////////////////////////
		public Boolean sub(double value)
		{
			return CSecureVar.dvlsu(m_handle, value);
		}
	}
}
