/*
 * Builds a static lookup from card names to the short names used in equation strings, and answers
 * lookups by name. Start fills the simple list once, and MthCardDecoder turns looked-up names into
 * card objects, so Start must run before anything is decoded. EqtCardCpx decodes its own string
 * when it is constructed.
 */
using System.Collections.Generic;
   

public class MthCardCardBank
{
	public static List<MthCardCardBank.EqtCard> m_LCardSimple = new List<MthCardCardBank.EqtCard>();
	public static List<MthCardCardBank.EqtCardCpx> m_LCardCpx = new List<MthCardCardBank.EqtCardCpx>();

	public static void Start()
	{
		// The count guard means repeated calls add nothing; the finished list holds 340 entries.
		if (MthCardCardBank.m_LCardSimple.Count > 0)	{return;}
		MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("Bubble","Bubble"));
		MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("CreateCard","CreateCard"));
		MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("Key","x"));
		MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("KeyL","xL"));
		MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("KeyT","xT"));
		MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("Hole","Hole"));
		MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("HoleL","Hole"));
		MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("HoleT","Hole"));
		// C1 to C12 map to the letters a to l, so i = 3 gives 'a' + 2 = 'c'. The L and T variants
		// stop at C10, which maps to j.
		for (int i = 1; i < 13; i++)
		{
			char c = (char)('a' + (i-1));
			MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("C" + i, c.ToString()));
		}
		for (int i = 1; i < 11; i++)
		{
			char c = (char)('a' + (i-1));
			MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("C" + i + "L", c.ToString() + "L"));
		}
		for (int i = 1; i < 11; i++)
		{
			char c = (char)('a' + (i-1));
			MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("C" + i + "T", c.ToString() + "T"));
		}
		// Numbers 0 to 99 map to their decimal text, again with L and T suffixed variants, so N7T
		// becomes 7T.
		MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("N0","0"));
		for (int i = 1; i < 100; i++)
		{
			MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("N" + i, i.ToString()));
		}
		MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("N0L","0L"));
		for (int i = 1; i < 100; i++)
		{
			MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("N" + i + "L", i.ToString() + "L"));
		}
		MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("N0T","0T"));
		for (int i = 1; i < 100; i++)
		{
			MthCardCardBank.m_LCardSimple.Add(new MthCardCardBank.EqtCard("N" + i + "T", i.ToString() + "T"));
		}
	}

	public static bool CardExist(out string simplifiedname, string _str)
	{
		simplifiedname = string.Empty;
		// Linear search with the simple list first; the first matching name wins, and on a miss
		// simplifiedname stays empty.
		foreach (MthCardCardBank.EqtCard current in MthCardCardBank.m_LCardSimple)
		{
			if (_str == current.m_Name)
			{
				simplifiedname = current.m_EqtName;
				return true;
			}
		}
		foreach (MthCardCardBank.EqtCardCpx currentCpx in MthCardCardBank.m_LCardCpx)
		{
			if (_str == currentCpx.m_Name)
			{
				simplifiedname = currentCpx.m_EqtName;
				return true;
			}
		}
		return false;
	}

	public class EqtCardCpx
	{
		public string m_Name;

		public string m_EqtName;

		public string m_EqtString;

		public MthCardBase m_Meeb;

		/// <summary>
		/// The complex card's equation name is its own name, and its string is decoded at once, so
		/// an empty string throws here.
		/// </summary>
		public EqtCardCpx(string _Name, string _EqtString)
		{
			this.m_Name = _Name;
			this.m_EqtName = _Name;
			this.m_EqtString = _EqtString;
			bool isPositiv = true;
			this.m_Meeb = MthCardDecoder.Decode(ref isPositiv, this.m_EqtString);
		}
	}

	public class EqtCard
	{
		public string m_Name;

		public string m_EqtName;

		public EqtCard(string _Name, string _EqtName)
		{
			this.m_Name = _Name;
			this.m_EqtName = _EqtName;
		}
	}
}
