/*
 * Holds a table of function prototypes, each with a name, an argument-count kind and a bracket
 * flag that defaults to true.
 */
using System.Collections.Generic;
using UnityEngine;

    

public class MthCardFuncMgr
{
	public enum NbArgType
	{
		None,
		One,
		Two,
		Any
	}

	public class FuncPto
	{
		public string m_Name;

		public MthCardFuncMgr.NbArgType m_NbArgType;

		public bool m_NeedBracket = true;
	}

	public List<MthCardFuncMgr.FuncPto> m_LFunc = new List<MthCardFuncMgr.FuncPto>();

	/// <summary>
	/// Registers add with any number of arguments, and mult twice: once with any count and once
	/// with two.
	/// </summary>
	private void Start()
	{
		MthCardFuncMgr.FuncPto funcPto = new MthCardFuncMgr.FuncPto();
		funcPto.m_Name = "add";
		funcPto.m_NbArgType = MthCardFuncMgr.NbArgType.Any;
		this.m_LFunc.Add(funcPto);
		MthCardFuncMgr.FuncPto funcPto2 = new MthCardFuncMgr.FuncPto();
		funcPto2.m_Name = "mult";
		funcPto2.m_NbArgType = MthCardFuncMgr.NbArgType.Any;
		this.m_LFunc.Add(funcPto2);
		MthCardFuncMgr.FuncPto funcPto3 = new MthCardFuncMgr.FuncPto();
		funcPto3.m_Name = "mult";
		funcPto3.m_NbArgType = MthCardFuncMgr.NbArgType.Two;
		this.m_LFunc.Add(funcPto3);
	}
}
