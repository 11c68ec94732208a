/// <summary>
/// ScCreateLvl
/// Script permettant de générer désigner un chapitre pour le jeu 
/// Chaque monde est représentés par un graphe de LvlNode
/// affichage des images utilisées dans le graphe. 
/// </summary>
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;


/// <summary>
/// MonoBehaviour for the chapter map editor. It holds a graph of level nodes in m_LLvlNode, and
/// tool buttons add, delete, link, unlink and swap those nodes. It writes MenuLvl.txt and
/// ChapterData.txt for the chapter folder held in m_DataChapterPath. Unity calls Awake, then Start,
/// then Update and OnGUI every frame. Start must run first because it loads the icon texture and
/// sets m_DecalIco, which node drawing, hit tests and line building all read.
/// </summary>
public class ScCreateLvl : MonoBehaviour
{

	#region ClasseZone

	/// <summary>
	/// LvlNode
	/// classe que représente un "niveau" du chapitre. 
	/// </summary>
	public class LvlNode
	{
		/// <summary>
		/// Identifies the level. It indexes BtFinder.m_LPto when swapping and m_LEquationFile when
		/// labelling, and it is written as Lvl_index and levelId. Links are resolved by this ID
		/// when a file is reloaded, so if two nodes share an ID, their links attach to the first
		/// match only.
		/// </summary>
		public int m_LvlID;
		/// <summary>
		/// Top-left corner of the icon, in the same unscaled space that getMousePos returns.
		/// Drawing passes it through GUIUtil.AdaptToScreenR, and hit tests use a rect of the icon
		/// texture size starting here.
		/// </summary>
		public Vector2 m_IcoPosition;
		/// <summary>
		/// Outgoing and incoming edges are kept mirrored: an edge A to B sits in A's next list and
		/// in B's previous list. ConnectNodes, NodeLine.Destroy, AnyNodeTuch and the rubber tool
		/// each touch both sides.
		/// </summary>
		public List<LvlNode> m_LNodesNext = new List<LvlNode>();
		public List<LvlNode> m_LNodesPrec = new List<LvlNode>();

		/// <summary>
		/// Default node with ID 0 at the origin; DecodeNode creates nodes this way before filling
		/// the fields from JSON.
		/// </summary>
		public LvlNode()
		{
			m_LvlID = 0;
			m_IcoPosition = Vector2.zero;
		}

		public LvlNode(Vector2 _Pos, int _LvlID)
		{
			m_LvlID = _LvlID;
			m_IcoPosition = _Pos;
		}

		//ToString
		public override string ToString()
		{
			return string.Empty;
		}

		/// <summary>
		/// Builds the per-node JSON object stored under ListLevel in MenuLvl.txt, with neighbours
		/// saved by ID rather than by reference. For example, a node with ID 2 at (230, 200),
		/// linked from 1 and to 3, gives Lvl_index 2, NodesNext [3], NodesPrec [1], Pos [230, 200].
		/// </summary>
		public IDictionary<string, object> ToNodeInfo()
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			
			data.Add("Lvl_index", m_LvlID);
			List<int> nexts = new List<int>();
			List<int> prevs = new List<int>();
			List<float> pos = new List<float>();

			for (int i = 0; i < m_LNodesNext.Count; ++i)
				nexts.Add(m_LNodesNext[i].m_LvlID);

			for (int i = 0; i < m_LNodesPrec.Count; ++i)
				prevs.Add(m_LNodesPrec[i].m_LvlID);

			pos.Add(m_IcoPosition.x);
			pos.Add(m_IcoPosition.y);

			data.Add("NodesNext", nexts);
			data.Add("NodesPrec", prevs);
			data.Add("Pos", pos);

			return data;
		}
	}


	/// <summary>
	/// NodeLine
	/// Classe utilisé pour calculer les line des graph des LvlNode 
	/// </summary>
	public class NodeLine
	{
		/// <summary>
		/// The two nodes of the edge this line shows; Destroy uses them to undo the link in both
		/// nodes.
		/// </summary>
		public LvlNode m_NodeFrom;
		public LvlNode m_NodeTo;

		/// <summary>
		/// Segment ends in unscaled space, computed once at construction, so a line does not follow
		/// a node that moves. ComputeLineBetweenNode rebuilds all lines instead.
		/// </summary>
		public Vector2 m_Pt1 = Vector2.zero;
		public Vector2 m_Pt2 = Vector2.zero;
		/// <summary>
		/// Red by default. The scissors tool sets it to blue while the cursor is over the segment
		/// and back to red otherwise.
		/// </summary>
		public Color m_Color = Color.red;
		public float m_Tickness = 3;

		public NodeLine(LvlNode _from, LvlNode _to)
		{
			m_NodeFrom = _from;
			m_NodeTo = _to;

			// Adding half the icon size moves the end from the icon's top-left corner to its
			// centre. m_DecalIco is non-zero only after Start has run, so lines built before that
			// would start at the corners.
			m_Pt1 = m_NodeFrom.m_IcoPosition + new Vector2(m_DecalIco.x / 2.0f, m_DecalIco.y / 2.0f);
			m_Pt2 = m_NodeTo.m_IcoPosition + new Vector2(m_DecalIco.x / 2.0f, m_DecalIco.y / 2.0f);
		}

		/// <summary>
		/// Destroy
		/// Detruit le lien qu'il y avait entre les 2 noeuds
		/// </summary>
		public void Destroy()
		{
			// Removes the edge from both sides so the next and previous lists stay mirrored. The
			// caller must still drop the line itself from m_LNodeLine.
			m_NodeFrom.m_LNodesNext.Remove(m_NodeTo);
			m_NodeTo.m_LNodesPrec.Remove(m_NodeFrom);
		}
	}


	/// <summary>
	/// Bezier
	/// Class statique permettant d'afficher les lines entre les differents noeuds
	/// </summary>
	public class Drawing
	{
		#region ZoneVariable
		private static Texture2D _lineTex;
		#endregion

		#region ZonePrivateFunction

		/// <summary>
		/// Created on first use as a 1x3 texture: transparent at top and bottom, opaque white in
		/// the middle row. A quad three times the requested width therefore shows an opaque core of
		/// the requested width with soft edges. The field test uses Unity's object bool conversion,
		/// so the texture is also rebuilt if it was destroyed.
		/// </summary>
		private static Texture2D _aaLineTex = null;
		private static Texture2D adLineTex
		{
			get
			{
				if (!_aaLineTex)
				{
					_aaLineTex = new Texture2D(1, 3, TextureFormat.ARGB32, true);
					_aaLineTex.SetPixel(0, 0, new Color(1, 1, 1, 0));
					_aaLineTex.SetPixel(0, 1, Color.white);
					_aaLineTex.SetPixel(0, 2, new Color(1, 1, 1, 0));
					_aaLineTex.Apply();
				}
				return _aaLineTex;
			}
		}

		/// <summary>
		/// Cached plain-line texture used when antiAlias is false; GUI.color tints it at draw time.
		/// </summary>
		private static Texture2D lineTex
		{
			get
			{
				if (!_lineTex)
				{
					_lineTex = new Texture2D(1, 1, TextureFormat.ARGB32, true);
					_lineTex.SetPixel(0, 1, Color.white);
					_lineTex.Apply();
				}
				return _lineTex;
			}
		}

		/// <summary>
		/// Draws a line by changing the GUI matrix so that a 1x1 texture rect becomes a quad of
		/// length m and thickness width, rotated by angle around pointA. It then restores the saved
		/// matrix and colour so later GUI calls are unaffected. Segments of 0.01 pixel or shorter
		/// are not drawn.
		/// </summary>
		private static void DrawLineMac(Vector2 pointA, Vector2 pointB, Color color, float width, bool antiAlias)
		{
			Color savedColor = GUI.color;
			Matrix4x4 savedMatrix = GUI.matrix;

			float width1 = width;
			// The anti-aliased texture is opaque only in its middle third, so the drawn width is
			// tripled to keep the visible thickness. width1 keeps the original value for the
			// perpendicular offset.
			if (antiAlias) width *= 3.0f;

			// Vector3.Angle is unsigned, from 0 to 180 degrees, so the sign comes from the y
			// order. GUI y grows downward, so a point B below A gives a positive, clockwise
			// rotation. For A (0,0) and B (10,10) the angle is +45.
			float angle = Vector3.Angle(pointB - pointA, Vector2.right) * (pointA.y <= pointB.y ? 1 : -1);
			float m = (pointB - pointA).magnitude;
			if (m > 0.01f)
			{
				Vector3 dz = new Vector3(pointA.x, pointA.y, 0);
				Vector3 sd = new Vector3((pointB.x - pointA.x) * 0.5f, (pointB.y - pointA.y) * 0.5f, 0f);
				Vector3 pppp = Vector3.zero;
				if (antiAlias)
				{
					// Offset perpendicular to the line. It is half the width for plain lines and
					// 1.5 times the original width for anti-aliased ones, which is half of the
					// tripled drawn width.
					pppp = new Vector3(-width1 * 1.5f * Mathf.Sin(angle * Mathf.Deg2Rad), width1 * 1.5f * Mathf.Cos(angle * Mathf.Deg2Rad));
				}
				else
				{
					pppp = new Vector3(-width1 * 0.5f * Mathf.Sin(angle * Mathf.Deg2Rad), width1 * 0.5f * Mathf.Cos(angle * Mathf.Deg2Rad));
				}

				GUI.color = color;
				GUI.matrix = translationMatrix(dz) * GUI.matrix;
				GUIUtility.ScaleAroundPivot(new Vector2(m, width), new Vector2(-.5f, 0));
				GUI.matrix = translationMatrix(-dz) * GUI.matrix;
				GUIUtility.RotateAroundPivot(angle, Vector2.zero);
				GUI.matrix = translationMatrix(dz - pppp - sd) * GUI.matrix;
				GUI.DrawTexture(new Rect(0, 0, 1, 1), (antiAlias) ? adLineTex : lineTex);


			}

			GUI.matrix = savedMatrix;
			GUI.color = savedColor;
		}

		/// <summary>
		/// Uses the same matrix technique as DrawLineMac, but with a different final translation
		/// and no length check, so zero-length segments still reach DrawTexture.
		/// </summary>
		private static void DrawLineWindows(Vector2 pointA, Vector2 pointB, Color color, float width, bool antiAlias)
		{
			Color savedColor = GUI.color;
			Matrix4x4 savedMatrix = GUI.matrix;

			if (antiAlias) width *= 3;
			float angle = Vector3.Angle(pointB - pointA, Vector2.right) * (pointA.y <= pointB.y ? 1 : -1);
			float m = (pointB - pointA).magnitude;
			Vector3 d = new Vector3(pointA.x, pointA.y, 0);

			GUI.color = color;
			GUI.matrix = translationMatrix(d) * GUI.matrix;
			GUIUtility.ScaleAroundPivot(new Vector2(m, width), new Vector2(-.5f, 0));
			GUI.matrix = translationMatrix(-d) * GUI.matrix;
			GUIUtility.RotateAroundPivot(angle, new Vector2(0, 0));
			GUI.matrix = translationMatrix(new Vector3(width / 2, -m / 2) * Mathf.Sin(angle * Mathf.Deg2Rad) + d) * GUI.matrix;

			GUI.DrawTexture(new Rect(0, 0, 1, 1), (antiAlias) ? adLineTex : lineTex);
			GUI.matrix = savedMatrix;
			GUI.color = savedColor;
		}
		#endregion

		#region ZonePublicFunction

		/// <summary>
		/// Chooses the variant by runtime platform. On any platform other than the Windows or macOS
		/// editor or player, nothing is drawn.
		/// </summary>
		public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color, float width, bool antiAlias)
		{
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			{
				DrawLineWindows(pointA, pointB, color, width, antiAlias);
			}
			else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
			{
				DrawLineMac(pointA, pointB, color, width, antiAlias);
			}
		}

		/// <summary>
		/// Draws the curve as straight pieces between samples at t = i / segments. For segments = 4
		/// it samples t = 0, 0.25, 0.5 and 0.75 and draws three lines.
		/// </summary>
		private static void bezierLine(Vector2 start, Vector2 startTangent, Vector2 end, Vector2 endTangent, Color color, float width, bool antiAlias, int segments)
		{
			Vector2 lineStart = cubeBezier(start, startTangent, end, endTangent, 0);

			for (int i = 1; i < segments; ++i)
			{
				Vector2 lineEnd = cubeBezier(start, startTangent, end, endTangent, (float)i / (float)segments);
				DrawLine(lineStart, lineEnd, color, width, antiAlias);
				lineStart = lineEnd;
			}
		}

		/// <summary>
		/// Cubic Bezier with control order s, st, et, e, so the end tangent point carries the third
		/// weight. At t = 0.5 the weights are 1/8, 3/8, 3/8 and 1/8.
		/// </summary>
		private static Vector2 cubeBezier(Vector2 s, Vector2 st, Vector2 e, Vector2 et, float t)
		{
			float rt = 1 - t;
			return rt * rt * rt * s + 3 * rt * rt * t * st + 3 * rt * t * t * et + t * t * t * e;
		}

		private static Matrix4x4 translationMatrix(Vector3 v)
		{
			return Matrix4x4.TRS(v, Quaternion.identity, Vector3.one);
		}
		#endregion
	}

	#endregion

	#region ZoneVariable
	/// <summary>
	/// The active editing tool. Each tool button switches on only from NONE or from its own state,
	/// so at most one tool works at a time.
	/// </summary>
	public enum ChapterCreatorState
	{
		NONE,
		ADD_NODE,
		DEL_NODE,
		EDIT_NODE,
		SCISSOR_LINK,
		INVERT_NODE
	}

	/// <summary>
	/// Icon width and height, set in Start. It is static so NodeLine constructors, which have no
	/// editor instance, can shift line ends to icon centres.
	/// </summary>
	public static Vector2 m_DecalIco = Vector2.zero;

	//Etat du chapitre en cours
	public ChapterCreatorState m_State;

	//Liste contenant les LvlNode du chapitre courant 
	public List<LvlNode> m_LLvlNode = new List<LvlNode>();

	/// <summary>
	/// Folder of the chapter being edited. It is static because the static save and generate
	/// methods write into it and derive the chapter name from it. While it is empty, OnGUI keeps
	/// the directory finder open.
	/// </summary>
	public static string m_DataChapterPath = string.Empty;
	//File temporaire
	public string m_ChapterTempName = "CreateChapterTemp";
	//liste des NodeLine [lines from Nodes 1->2]
	public static List<NodeLine> m_LNodeLine = new List<NodeLine>();


	//Node sélectionné
	public LvlNode m_NodeSelected;


	//FOND
	public static string m_FondLevelName = string.Empty;
	/// <summary>
	/// Resource names typed into the UI. LOAD and LoadFile pass them to TextureUtil.LoadFromBytes,
	/// and they are saved as Fond and Foreground.
	/// </summary>
	public static string m_ForegroundName = string.Empty;
	public Texture2D m_FondTxt;
	public Texture2D m_FgTex;

	public Rect m_RectFondLevel = new Rect(0, 0, 0, 0);
	public Rect m_RectFgLevel = new Rect(0, 0, 0, 0);
	public Rect m_RectExportPath = new Rect(0, 0, 0, 0);
	public Rect m_RectImportPath = new Rect(0, 0, 0, 0);
	public Rect m_RectTxtFond = new Rect(0, 0, 0, 0);
	public Rect m_RectTxtIcoLvl = new Rect(0, 0, 0, 0);
	/// <summary>
	/// Area of the tool panel. Clicks inside it do not add nodes, and the add preview is hidden
	/// there.
	/// </summary>
	public Rect m_RectCartouche = new Rect(0, 0, 0, 0);


	//EXPORT
	public int m_IDNodeToEdit = -1;
	public string m_ExportPath = string.Empty;
	//IMPORT
	public string m_ImportPath = string.Empty;

	//TEXTURES
	public Texture2D m_TxtIcoLvl;
	/// <summary>
	/// Shown instead of m_TxtIcoLvl for the node waiting to be linked and for the first node picked
	/// by the invert tool.
	/// </summary>
	public Texture2D m_TxtIcoLvlSelected;

	/// <summary>
	/// The rubber, crayon, invert, node and scissors tools each have the same set of fields: the
	/// button, its active and greyed textures, a timer that drives the pulsing scale, and a flag
	/// saying whether the tool is on.
	/// </summary>
	public Button m_BtRubber;
	public Texture2D m_txtRubber;
	public Texture2D m_txtRubberGreyed;
	public float m_TimerRubber = 0;
	public bool m_RubberActivated = false;

	public Button m_BtCrayon;
	public Texture2D m_txtCrayon;
	public Texture2D m_txtCrayonGreyed;
	public float m_TimerCrayon = 0;
	public bool m_CrayonActivated = false;

	public Button m_BtInvert;
	public Texture2D m_txtInvert;
	public Texture2D m_txtInvertGreyed;
	public float m_TimerInvert = 0;
	public bool m_InvertActivated = false;

	public Button m_BtNode;
	public Texture2D m_txtNode;
	public Texture2D m_txtNodeGreyed;
	public float m_TimerNode = 0;
	public bool m_NodeActivated = false;

	public Button m_BtScissors;
	public Texture2D m_txtScissors;
	public Texture2D m_txtScissorsGreyed;
	public float m_TimerScissors = 0;
	public bool m_ScissorsActivated = false;

	public Button m_BtEraseAll;
	public Texture2D m_txtEraseAll;


	public Texture2D m_TxtCartouche;

	public Texture2D m_TexBackButton;

	public Color m_LineColor;

	/// <summary>
	/// Equation text per level, indexed by m_LvlID and filled by ComputeListEquationString from
	/// BtFinder.m_LPto.
	/// </summary>
	public List<string> m_LEquationFile;
	/// <summary>
	/// First and second nodes picked with the invert tool. The swap runs once both are set, and
	/// leaving the tool clears them.
	/// </summary>
	public LvlNode m_InvertNode1;
	public LvlNode m_InvertNode2;


	/// <summary>
	/// Browser of chapter folders. Its dI is the selected folder used by Save and Creation Eqt, and
	/// its callbacks are wired in Start.
	/// </summary>
	public BtFinder m_BtFinder;
	public string m_CurrentFinderPath = string.Empty;
	#endregion

	/// <summary>
	/// Awake
	/// </summary>
	public void Awake()
	{
		m_State = ChapterCreatorState.NONE;
		// Started without Intro: the managers and the card bank, as the menus start them.
		if (!ScIntro.m_WasAwaken)
		{
			GOAllMgr.Create();
			ScIntro.AwakeAllMgr();
		}

		ScPlayEditor2.m_AdaptToScreen = GUIUtil.AdaptScreenWidthFactor();
	}

	/// <summary>
	/// Loads the tool textures, creates the buttons and attaches handlers. InputDown toggles a
	/// tool, and BTUpdate animates the active button and performs the tool's click action. Start
	/// calls this after m_TxtIcoLvl is loaded, because the hit tests inside the handlers read it.
	/// </summary>
	public void InitButtons()
	{
		#region RUBBER

		m_txtRubber = Resources.Load("Images/Fx/Rubber") as Texture2D;
		m_txtRubberGreyed = Resources.Load("Images/Fx/RubberGrey") as Texture2D;
		m_BtRubber = new Button("Rubber", new Vector2(0.06f, 0.35f), new Vector2(m_txtRubber.width, m_txtRubber.height), m_txtRubberGreyed, m_txtRubberGreyed, null);
		ButtonMgr.getSingleton().AddBouton(m_BtRubber);

		m_BtRubber.InputDown += delegate()
		{
			// The toggle happens only when no tool or this tool is active. A click while another
			// tool is on falls through both branches below and changes nothing.
			if (m_State == ChapterCreatorState.NONE || m_State == ChapterCreatorState.DEL_NODE)
			{
				m_RubberActivated = !m_RubberActivated;
			}

			if (m_RubberActivated)
			{
				m_BtRubber.m_Texture = m_txtRubber;
				m_State = ChapterCreatorState.DEL_NODE;
			}
			else if (m_State == ChapterCreatorState.DEL_NODE)
			{
				m_BtRubber.m_Texture = m_txtRubberGreyed;
				m_TimerRubber = 0.0f;
				m_State = ChapterCreatorState.NONE;
			}

		};

		m_BtRubber.BTUpdate += delegate()
		{
			if (m_RubberActivated)
			{
				m_TimerRubber += Time.deltaTime;
				// The sine term is added to the current scale every frame, so the button pulses
				// while the tool is on. Switching the tool off sets the scale back to 1.
				m_BtRubber.m_Scale.x += Mathf.Sin(m_TimerRubber * 10f) * 0.05f;
				m_BtRubber.m_Scale.y = m_BtRubber.m_Scale.x;
			}
			else
			{
				m_BtRubber.m_Scale.y = m_BtRubber.m_Scale.x = 1.0f;
			}

			if (Input.GetButtonDown("Fire1") && m_State == ChapterCreatorState.DEL_NODE)
			{
				Vector2 mousePoisition = getMousePos();
				// Hit test against each icon rect in unscaled space; the first node under the
				// cursor is removed.
				for (int i = 0; i < m_LLvlNode.Count; ++i)
				{
					Rect iconRect = new Rect(m_LLvlNode[i].m_IcoPosition.x,
											 m_LLvlNode[i].m_IcoPosition.y,
											 m_TxtIcoLvl.width,
											 m_TxtIcoLvl.height);

					if (iconRect.Contains(mousePoisition))
					{
						// Unlinks the node from each neighbour's opposite list before dropping it,
						// so no remaining node keeps a reference. Only the neighbours' lists
						// change, so these loops iterate over lists that stay the same size.
						for (int j = 0; j < m_LLvlNode[i].m_LNodesPrec.Count; ++j)
						{
							m_LLvlNode[i].m_LNodesPrec[j].m_LNodesNext.Remove(m_LLvlNode[i]);
						}
						for (int j = 0; j < m_LLvlNode[i].m_LNodesNext.Count; ++j)
						{
							m_LLvlNode[i].m_LNodesNext[j].m_LNodesPrec.Remove(m_LLvlNode[i]);
						}
						// The list has just shrunk, so the loop stops here after the lines are
						// rebuilt from the remaining edges.
						m_LLvlNode.Remove(m_LLvlNode[i]);
						ComputeLineBetweenNode(m_LLvlNode);
						break;
					}
				}
			}
		};
		#endregion

		#region CRAYON 
		m_txtCrayon = Resources.Load("Images/Editor/Crayon") as Texture2D;
		m_txtCrayonGreyed = Resources.Load("Images/Editor/CrayonGrey") as Texture2D;
		m_BtCrayon = new Button("Crayon", new Vector2(0.06f, 0.27f), new Vector2(m_txtCrayon.width, m_txtCrayon.height), m_txtCrayonGreyed, m_txtCrayonGreyed, null);
		ButtonMgr.getSingleton().AddBouton(m_BtCrayon);

		m_BtCrayon.InputDown += delegate()
		{
			if (m_State == ChapterCreatorState.NONE || m_State == ChapterCreatorState.EDIT_NODE)
			{
				m_CrayonActivated = !m_CrayonActivated;
			}

			if (m_CrayonActivated)
			{
				m_BtCrayon.m_Texture = m_txtCrayon;
				m_State = ChapterCreatorState.EDIT_NODE;
			}
			else if (m_State == ChapterCreatorState.EDIT_NODE)
			{
				m_BtCrayon.m_Texture = m_txtCrayonGreyed;
				m_TimerCrayon = 0.0f;
				m_State = ChapterCreatorState.NONE;
				// Leaving edit mode drops a link that was started but not finished.
				m_NodeSelected = null;
			}
		};

		m_BtCrayon.BTUpdate += delegate()
		{
			if (m_CrayonActivated)
			{
				m_TimerCrayon += Time.fixedDeltaTime;
				m_BtCrayon.m_Scale.x += Mathf.Sin(m_TimerCrayon * 10f) * 0.05f;
				m_BtCrayon.m_Scale.y = m_BtCrayon.m_Scale.x;
				// While the pencil tool is on, AnyNodeTuch handles the clicks that pick and link
				// nodes.
				AnyNodeTuch();
			}
			else
			{
				m_BtCrayon.m_Scale.y = m_BtCrayon.m_Scale.x = 1.0f;
			}


		};
		#endregion

		#region NODE
		m_txtNode = Resources.Load("Images/Editor/btnLevelOpen") as Texture2D;
		m_txtNodeGreyed = Resources.Load("Images/Editor/btnLevelOpenGreyed") as Texture2D;
		m_BtNode = new Button("Node", new Vector2(0.06f, 0.17f), new Vector2(m_txtNode.width, m_txtNode.height), m_txtNodeGreyed, m_txtNodeGreyed, null);
		ButtonMgr.getSingleton().AddBouton(m_BtNode);

		m_BtNode.InputDown += delegate()
		{
			if (m_State == ChapterCreatorState.NONE || m_State == ChapterCreatorState.ADD_NODE)
			{
				m_NodeActivated = !m_NodeActivated;
			}

			if (m_NodeActivated)
			{
				m_BtNode.m_Texture = m_txtNode;
				m_State = ChapterCreatorState.ADD_NODE;
			}
			else if (m_State == ChapterCreatorState.ADD_NODE)
			{
				m_BtNode.m_Texture = m_txtNodeGreyed;
				m_TimerNode = 0.0f;
				m_State = ChapterCreatorState.NONE;
			}
		};

		m_BtNode.BTUpdate += delegate()
		{
			if (m_NodeActivated)
			{
				m_TimerNode += Time.deltaTime;
				m_BtNode.m_Scale.x += Mathf.Sin(m_TimerNode * 10f) * 0.05f;
				m_BtNode.m_Scale.y = m_BtNode.m_Scale.x;

				// A Fire1 press adds a node only when it lands outside the tool panel, so clicking
				// the tool buttons does not also place nodes.
				if (Input.GetButtonDown("Fire1") && !m_RectCartouche.Contains(getMousePos()))
				{
					this.AddNode();
				}
			}
			else
			{
				m_BtNode.m_Scale.y = m_BtNode.m_Scale.x = 1.0f;
			}


		};
		#endregion

		#region SCISSOR
		m_txtScissors = Resources.Load("Images/Editor/ciseaux") as Texture2D;
		m_txtScissorsGreyed = Resources.Load("Images/Editor/ciseauxGreyed") as Texture2D;
		m_BtScissors = new Button("Scissors", new Vector2(0.06f, 0.45f), new Vector2(m_txtScissors.width, m_txtScissors.height), m_txtScissorsGreyed, m_txtScissorsGreyed, null);
		ButtonMgr.getSingleton().AddBouton(m_BtScissors);

		m_BtScissors.InputDown += delegate()
		{
			if (m_State == ChapterCreatorState.NONE || m_State == ChapterCreatorState.SCISSOR_LINK)
			{
				m_ScissorsActivated = !m_ScissorsActivated;
			}

			if (m_ScissorsActivated)
			{
				m_BtScissors.m_Texture = m_txtScissors;
				m_State = ChapterCreatorState.SCISSOR_LINK;
			}
			else if (m_State == ChapterCreatorState.SCISSOR_LINK)
			{
				m_BtScissors.m_Texture = m_txtScissorsGreyed;
				m_TimerScissors = 0.0f;
				m_State = ChapterCreatorState.NONE;
				// Rebuilding the lines on exit resets any hovered blue line to red.
				ComputeLineBetweenNode(m_LLvlNode);

			}
		};

		m_BtScissors.BTUpdate += delegate()
		{
			if (m_ScissorsActivated)
			{
				m_TimerScissors += Time.deltaTime;
				m_BtScissors.m_Scale.x += Mathf.Sin(m_TimerScissors * 10f) * 0.05f;
				m_BtScissors.m_Scale.y = m_BtScissors.m_Scale.x;

				Vector2 mousePos = getMousePos();
				// A 10x10 box centred on the cursor; a line counts as hovered when its segment
				// crosses this box.
				Vector2 pointSize = new Vector2(10, 10);

				Rect mouseRect = new Rect(mousePos.x - pointSize.x / 2.0f, mousePos.y - pointSize.y / 2.0f, pointSize.x, pointSize.y);
				for (int i = 0; i < m_LNodeLine.Count; ++i)
				{
					if (SegmentIntersectRectangle(mouseRect, m_LNodeLine[i].m_Pt1, m_LNodeLine[i].m_Pt2))
					{
						m_LNodeLine[i].m_Color = Color.blue;
						if (Input.GetButtonDown("Fire1"))
						{
							// Unlinks the two nodes, then rebuilds every line from the graph,
							// which also resets all colours to red. The loop stops because
							// m_LNodeLine was rebuilt.
							m_LNodeLine[i].Destroy();
							m_LNodeLine.Remove(m_LNodeLine[i]);
							ComputeLineBetweenNode(m_LLvlNode);
							break;
						}
					}
					else
					{
						m_LNodeLine[i].m_Color = Color.red;
					}
				}

			}
			else
			{
				m_BtScissors.m_Scale.y = m_BtScissors.m_Scale.x = 1.0f;
			}
		};
		#endregion

		#region EraseALL
		m_txtEraseAll = Resources.Load("Images/Editor/skull") as Texture2D;
		m_BtEraseAll = new Button("EraseAll", new Vector2(0.06f, 0.55f), new Vector2(m_txtEraseAll.width, m_txtEraseAll.height), m_txtEraseAll, null, null);
		// Erase-all has no toggle state. It clears lines, nodes and both textures only while no
		// tool is active. CheckChapterSelectedData calls it through SimulClicked.
		m_BtEraseAll.InputDown += delegate()
		{
			if (m_State == ChapterCreatorState.NONE)
			{
				// Each line is destroyed first so the nodes' link lists are emptied as well, then
				// both lists are cleared.
				for (int i = 0; i < m_LNodeLine.Count; ++i)
				{
					m_LNodeLine[i].Destroy();
				}
				m_LNodeLine.Clear();
				m_LLvlNode.Clear();
				m_FondTxt = null;
				m_FgTex = null;
			}
		};
		#endregion

		#region INVERT
		m_txtInvert = Resources.Load("Images/Editor/Invert") as Texture2D;
		m_txtInvertGreyed = Resources.Load("Images/Editor/InvertGrey") as Texture2D;
		m_BtInvert = new Button("Invert", new Vector2(0.06f, 0.55f), new Vector2(m_txtInvert.width, m_txtInvert.height), m_txtInvertGreyed, m_txtCrayonGreyed, null);
		ButtonMgr.getSingleton().AddBouton(m_BtInvert);

		m_BtInvert.InputDown += delegate()
		{
			if (m_State == ChapterCreatorState.NONE || m_State == ChapterCreatorState.INVERT_NODE)
			{
				m_InvertActivated = !m_InvertActivated;
			}

			if (m_InvertActivated)
			{
				m_BtInvert.m_Texture = m_txtInvert;
				m_State = ChapterCreatorState.INVERT_NODE;
			}
			else if (m_State == ChapterCreatorState.INVERT_NODE)
			{
				m_BtInvert.m_Texture = m_txtInvertGreyed;
				m_TimerCrayon = 0.0f;
				m_State = ChapterCreatorState.NONE;
				m_InvertNode1 = null;
				m_InvertNode2 = null;
			}
		};

		m_BtInvert.BTUpdate += delegate()
		{
			if (m_InvertActivated)
			{
				m_TimerInvert += Time.fixedDeltaTime;
				m_BtInvert.m_Scale.x += Mathf.Sin(m_TimerInvert * 10f) * 0.05f;
				m_BtInvert.m_Scale.y = m_BtInvert.m_Scale.x;

				// The first click on a node stores it in m_InvertNode1 and the next in
				// m_InvertNode2; clicks on empty space change neither. Picking the same node twice
				// makes InvertToLvl leave the tool without swapping.
				if (Input.GetMouseButtonDown(0))
				{
					LvlNode add = SelectNode(getMousePos());
					if (add != null)
					{
						if (m_InvertNode1 == null)
						{
							m_InvertNode1 = add;
						}
						else if (m_InvertNode2 == null)
						{
							m_InvertNode2 = add;
						}
					}

					if (m_InvertNode1 != null && m_InvertNode2 != null)
					{
						InvertToLvl(m_InvertNode1, m_InvertNode2);

					}
				}
			}
			else
			{
				m_BtInvert.m_Scale.y = m_BtInvert.m_Scale.x = 1.0f;
			}


		};
		#endregion

		#region MISC

		m_TexBackButton = (Texture2D)Resources.Load("Images/Fx/BTNBackFull");
		#endregion
	}


	/// <summary>
	/// Start
	/// </summary>
	public void Start()
	{
		// Loaded first because the icon size feeds m_DecalIco, the add preview, the hit tests and
		// the line ends.
		m_TxtIcoLvl = Resources.Load("Images/Editor/btnLevelOpen") as Texture2D;
		m_TxtIcoLvlSelected = Resources.Load("Images/Editor/btnLevelSelected") as Texture2D;

		m_RectTxtIcoLvl = new Rect(10, 50, m_TxtIcoLvl.width, m_TxtIcoLvl.height);


		m_FondLevelName = "Images/fond/FondMaths";
		m_ForegroundName = string.Empty;

		m_TxtCartouche = Resources.Load("Images/Editor/Cartouche") as Texture2D;
		// The panel sits at (10, 90) and is 1.5 times as wide and three times as tall as its
		// texture.
		m_RectCartouche = new Rect(10f, 90f, m_TxtCartouche.width * 1.5f, m_TxtCartouche.height * 3);

		InitButtons();

		m_RectFondLevel = new Rect(10, 60, 200, 20);
		m_RectFgLevel = new Rect(10, 85, 200, 20);

		m_RectExportPath = new Rect(10, Screen.height - 60, 200, 20);
		m_RectImportPath = new Rect(10, Screen.height - 30, 200, 20);



		m_LineColor = Color.red;

		// Must be set before LoadFile below, which builds NodeLines that read it.
		m_DecalIco.x = m_TxtIcoLvl.width;
		m_DecalIco.y = m_TxtIcoLvl.height;


		// When ScPlayEditor2 already names a chapter, the data folder becomes ChaptersData plus
		// the last segment of that path. A chapter path ending in "/05" therefore maps to
		// ChaptersData plus "05".
		if (ScPlayEditor2.m_CurrentChapter != string.Empty)
		{
			string chapterFilePath = FileUtil.GetExternDataPath() + "/../Target/ChaptersData/";
			chapterFilePath = FileUtil.ConvertFilePathToResourcePath(chapterFilePath);

			m_DataChapterPath = ScPlayEditor2.m_CurrentChapter;

			string chapterFileName = GetChapterRelativName(m_DataChapterPath);

			m_DataChapterPath = chapterFilePath + chapterFileName;
		}

		// Loads the saved map and the equation labels. With no chapter, the path stays empty and
		// OnGUI keeps the finder open.
		if (m_DataChapterPath != string.Empty)
		{
			LoadFile("MenuLvl");

			ComputeListEquationString(ScPlayEditor2.m_CurrentChapter);
		}

		m_BtFinder = new BtFinder(ScPlayEditor2.m_CurrentChapter);

		m_BtFinder.m_SelectDirectorySelectionFunc += CheckChapterSelectedData;
		m_BtFinder.m_EditionOption = true;

		m_BtFinder.m_DelDirectory += EventDelDirectory;
		m_BtFinder.m_NewDirectory += EventNewDirectory;
		m_BtFinder.m_DuplicateDirectory += EventDuplicateDirectory;
		// The finder's edit buttons are enabled only while it reports a selected directory.
		m_BtFinder.BTUpdate += delegate()
		{
			m_BtFinder.m_EditionOption = m_BtFinder.m_SelectDirectory;
		};

		ButtonMgr.getSingleton().RemoveBt("Options");
	}


	/// <summary>
	/// AddNode
	/// permet d'ajouter un node à partir de la position courante de la souris 
	/// </summary>
	public void AddNode()
	{
		// The stored position is the icon's top-left corner, so half the icon size is subtracted
		// to centre the new icon under the cursor.
		Vector2 placeNode = getMousePos();
		placeNode.y -= m_TxtIcoLvl.height / 2f;
		placeNode.x -= m_TxtIcoLvl.width / 2f;
		AddNode(m_LLvlNode, placeNode);
	}


	/// <summary>
	/// Gives the node the list's current count as its ID, so nodes added to an empty list get 0, 1,
	/// 2 in order. No links are made.
	/// </summary>
	public static void AddNode(List<LvlNode> _LNode, Vector2 _pos)
	{
		LvlNode myNode = new LvlNode(_pos, _LNode.Count);
		_LNode.Add(myNode);
	}

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{
		// Runs the button manager each frame; the tool behaviour lives in the button delegates,
		// not in the switch below.
		ButtonMgr.getSingleton().Update();
		switch (m_State)
		{
			case ChapterCreatorState.NONE:
				{
					break;
				}

			case ChapterCreatorState.ADD_NODE:
				{
					break;
				}
		}
	}


	/// <summary>
	/// DrawUI
	/// Permet le dessin des zones relaitive à l'ui
	/// </summary>
	public void DrawUI()
	{
		// These fields edit the background and foreground resource names. LOAD reloads both
		// textures and stretches the background rect to the screen size.
		m_FondLevelName = GUI.TextField(m_RectFondLevel, m_FondLevelName);
		m_ForegroundName = GUI.TextField(m_RectFgLevel, m_ForegroundName);
		if (GUI.Button(new Rect(215, 60, 75, 20), "LOAD"))
		{
			TextureUtil.LoadFromBytes(ref m_FondTxt, m_FondLevelName);
			TextureUtil.LoadFromBytes(ref m_FgTex, m_ForegroundName);
			if (m_FondTxt != null)
			{
				m_RectTxtFond.width = Screen.width;
				m_RectTxtFond.height = Screen.height;
			}
		}


		// Preview of the icon centred on the cursor while nodes are being added, hidden over the
		// tool panel.
		if (m_State == ChapterCreatorState.ADD_NODE && !m_RectCartouche.Contains(getMousePos()))
		{
			Vector2 mousePose = getMousePos();
			Rect drawIcoLvl = GUIUtil.AdaptToScreenR(new Rect(mousePose.x - m_TxtIcoLvl.width / 2f,
																	  mousePose.y - m_TxtIcoLvl.height / 2f,
																	  m_TxtIcoLvl.width,
																	  m_TxtIcoLvl.height));

			GUI.DrawTexture(drawIcoLvl, m_TxtIcoLvl);

		}

		if (GUI.Button(new Rect(10, Screen.height - 60, 150, 40), "Save"))
		{
			// Save rebuilds m_LLvlNode from BtFinder.m_LPto with the default layout and chain
			// links, then writes the files into the folder selected in the finder.
			m_LLvlNode = CreateListeNodeFromLPto(BtFinder.m_LPto);
			SaveAndGenerateFiles(m_BtFinder.dI.FullName, m_FondLevelName, m_ForegroundName);
		}

		if (GUI.Button(new Rect(10, Screen.height - 120, 200, 40), "Gen Liste Eqt"))
		{
			GenerateFileEquationListe();
		}

		// Back notifies the stats manager, clears ButtonMgr's buttons and cache, and loads the
		// Intro scene.
		if (GUI.Button(GUIUtil.AdaptToScreenR(new Rect(10, 10, 50, 50)), m_TexBackButton, new GUIStyle()))
		{


			GamingStatsMgr.GetInstance().NotifyLevelQuit();

			ButtonMgr.getSingleton().ClearAllBt();
			ButtonMgr.getSingleton().ClearCache();
			Application.LoadLevel("Intro");
		}

		// Offered only while the finder is closed. It saves the chapter, records it as current,
		// clears the finder selection and opens MathPlay in editor mode.
		if (!m_BtFinder.m_Open && GUI.Button(new Rect(Screen.width - 150, Screen.height - 80, 100, 40), "Creation Eqt"))
		{
			ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Editor;
			ButtonMgr.getSingleton().ClearAllBt();

			ScPlayEditor2.m_CurrentChapter = m_BtFinder.dI.FullName;
			SaveAndGenerateFiles(m_BtFinder.dI.FullName, m_FondLevelName, m_ForegroundName);
			
			BtFinder.m_IndexSelected = -1;
			ScPlayEditor2.m_StartScreen = true;
			Application.LoadLevel("MathPlay");
		}

		ButtonMgr.getSingleton().BtMgrOnGUI();
	}

	/// <summary>
	/// Writes MenuLvl.txt into _Path and ChapterData.txt into m_DataChapterPath, both from a layout
	/// rebuilt from BtFinder.m_LPto. It then copies both into the external data folder; the copy
	/// comes last because it needs both files already written.
	/// </summary>
	public static void SaveAndGenerateFiles(string _Path, string _Bg, string _Fg)
	{
		List<LvlNode> crtLvl = CreateListeNodeFromLPto(BtFinder.m_LPto);

		/////////////////
		///SAVING
		SaveNodeFile(_Path,
					crtLvl,
					_Bg,
					_Fg);
		/////////////////
		///GENERATING EQUATION DATA
		GenerateJSONChapter(crtLvl);

		/////////////////
		///
		CopyFilesInApplication();
	}

	/// <summary>
	/// Reads &lt;m_DataChapterPath&gt;/&lt;name&gt;.txt into m_LLvlNode and rebuilds the lines.
	/// When the file is missing it returns false and leaves the nodes as they were.
	/// </summary>
	public bool LoadNodeFile(string _fileName)
	{
		string path = m_DataChapterPath + "/" + _fileName + ".txt";

		if (File.Exists(path))
		{
			DecodeNodesFromJSON(path, ref m_LLvlNode, true);
			ComputeLineBetweenNode(m_LLvlNode);
			return true;
		}
		return false;

	}

	/// <summary>
	/// SaveNodeFile
	/// Permet la sauvegarde des différentes données du projet dans un fichier monPath/_pathFile+extensionName
	/// </summary>
	public static void SaveNodeFile(string _Path, List<LvlNode> _lNode, string _BackGd, string _ForeGd)
	{
		//Liste d'information pour les noeuds
		IDictionary datas = MenuLvlInfoToData(_lNode, _BackGd, _ForeGd);
		// Always named MenuLvl.txt, the name that LoadFile("MenuLvl") reads back.
		string filePath = _Path + "/MenuLvl.txt";

		//Convert to JSON
		string jsonString = string.Empty;
		jsonString = Json.Serialize(datas, false);
		FileUtil.SaveTxtInFile(jsonString, filePath, false);
	}



	public void OnGUI()
	{
		// Without a chapter folder the finder is forced open every frame, so a chapter must be
		// chosen first.
		if (m_DataChapterPath == string.Empty)
			m_BtFinder.m_Open = true;
		//Dessin du background
		if (m_FondTxt != null)
		{
			// m_RectTxtFond is 0x0 until a background loads and then covers the screen. The
			// foreground is drawn in the same rect on top of it.
			GUI.DrawTexture(m_RectTxtFond, m_FondTxt);
		}

		if (m_FgTex != null)
		{
			GUI.DrawTexture(m_RectTxtFond, m_FgTex);
		}

		//Dessin des noeuds avec toutes les infos 
		DrawNodes();
		// Borders of 0, 0, 20, 20 (left, right, top, bottom) keep the top and bottom 20 pixels of
		// the panel texture from stretching.
		Graphics.DrawTexture(GUIUtil.AdaptToScreenR(m_RectCartouche), m_TxtCartouche,
							 0, 0, 20, 20);


		// The UI is drawn after the map so its fields and buttons sit on top.
		DrawUI();

		//Ligne qui suis le curseur lors de la connection de 2 noeuds 
		if (m_NodeSelected != null)
		{
			// Rubber-band line from the centre of the node waiting to be linked to the cursor,
			// drawn last so it stays visible.
			Vector2 nodeCenter = new Vector2(m_NodeSelected.m_IcoPosition.x + m_TxtIcoLvl.width / 2.0f, m_NodeSelected.m_IcoPosition.y + m_TxtIcoLvl.height / 2.0f);
			Vector2 cursorPos = getMousePos();

			Drawing.DrawLine(GUIUtil.AdaptToScreen(nodeCenter), GUIUtil.AdaptToScreen(cursorPos), Color.red, 5.0f, false);
		}
	}

	/// <summary>
	/// getMousePos
	/// pemert de recuperer la position de la souris
	/// </summary>
	/// <returns>
	/// The mouse position .
	/// </returns>
	public Vector2 getMousePos()
	{
		// Input.mousePosition has its origin at the bottom-left, so flipping y matches GUI's
		// top-left origin. The point is then mapped into the unscaled space that node positions
		// use and rounded to whole pixels.
		Vector2 posMouse = Input.mousePosition;
		posMouse.y = Screen.height - posMouse.y;
		posMouse = GUIUtil.AdaptScreenToIpad(posMouse);
		posMouse.x = Mathf.Round(posMouse.x);
		posMouse.y = Mathf.Round(posMouse.y);
		return posMouse;
	}


	/// <summary>
	/// DrawNodes
	/// Permet le dessin des differents infos des noeuds 
	/// </summary>
	public void DrawNodes()
	{
		#region drawLineNode
		// Lines are drawn before icons so the icons cover the line ends.
		for (int i = 0; i < m_LNodeLine.Count; ++i)
		{
			Vector2 pt1 = GUIUtil.AdaptToScreen(m_LNodeLine[i].m_Pt1);
			Vector2 pt2 = GUIUtil.AdaptToScreen(m_LNodeLine[i].m_Pt2);

			Drawing.DrawLine(pt1, pt2, m_LNodeLine[i].m_Color, m_LNodeLine[i].m_Tickness, true);
		}
		#endregion

		#region drawIconNode
		for (int i = 0; i < m_LLvlNode.Count; ++i)
		{
			//RECT DESSIN DE L'ICONE
			Rect drawIco = GUIUtil.AdaptToScreenR(new Rect(m_LLvlNode[i].m_IcoPosition.x, m_LLvlNode[i].m_IcoPosition.y, m_TxtIcoLvl.width, m_TxtIcoLvl.height));
			if (m_NodeSelected != null && m_NodeSelected == m_LLvlNode[i])
			{
				GUI.DrawTexture(drawIco, m_TxtIcoLvlSelected);
			}
			else if (m_InvertNode1 != null && m_InvertNode1 == m_LLvlNode[i])
			{
				GUI.DrawTexture(drawIco, m_TxtIcoLvlSelected);
			}
			else
			{
				GUI.DrawTexture(drawIco, m_TxtIcoLvl);
			}



			int idNode = 0;
			//RECT DESSIN DU NOMBRE D'EQUATION ATTENDEE DANS LE NODE
			Vector2 drawNumPos = new Vector2(m_LLvlNode[i].m_IcoPosition.x + m_TxtIcoLvl.width,
											 m_LLvlNode[i].m_IcoPosition.y);
			drawNumPos = GUIUtil.AdaptToScreen(drawNumPos);
			drawIco = new Rect(drawNumPos.x, drawNumPos.y, 100, 20);
			int lvlId = m_LLvlNode[i].m_LvlID;
			// IDs beyond the equation list are labelled "No File".
			if (lvlId >= m_LEquationFile.Count)
			{
				GUI.TextField(drawIco, "No File");
			}
			else
			{
				GUI.TextField(drawIco, m_LEquationFile[lvlId]);
			}


			drawIco.y += 20;
			drawIco.width = 20;
			// The ID field is editable. TryParse leaves idNode at 0 when the text is not a number,
			// so clearing the field sets the ID to 0.
			int.TryParse(GUI.TextField(drawIco, m_LLvlNode[i].m_LvlID.ToString()), out idNode);
			m_LLvlNode[i].m_LvlID = idNode;
		}
		#endregion
	}


	/// <summary>
	/// ComputeLineBetweenNode
	/// permet le calcul des lignes entre les différents Nodes de la liste _LNode
	/// </summary>
	/// <param name='_LNode'>
	/// _ L node.
	/// </param>
	public static void ComputeLineBetweenNode(List<LvlNode> _LNode)
	{
		// Rebuilds every line from each node's next list. Previous lists are not read, so the
		// mirrored copy of an edge does not produce a second line.
		m_LNodeLine.Clear();

		for (int i = 0; i < _LNode.Count; ++i)
		{
			for (int y = 0; y < _LNode[i].m_LNodesNext.Count; ++y)
			{
				m_LNodeLine.Add(new NodeLine(_LNode[i], _LNode[i].m_LNodesNext[y]));
			}
		}
	}


	/// <summary>
	/// AnyNodeTuch
	/// Permet de selection n'importe de les noeuds disponible SI et SEULEMENT SI l'utilisateur 
	/// clique sur le node avec sa sourie 
	/// </summary>
	public void AnyNodeTuch()
	{
		Rect ptr = new Rect(0, 0, m_TxtIcoLvl.width, m_TxtIcoLvl.height);
		for (int i = 0; i < m_LLvlNode.Count; ++i)
		{
			ptr.x = m_LLvlNode[i].m_IcoPosition.x;
			ptr.y = m_LLvlNode[i].m_IcoPosition.y;

			if (Input.GetButtonDown("Fire1") && ptr.Contains(getMousePos()))
			{
				// Clicking the waiting node again cancels the link. With no node waiting, the
				// click picks one and the loop stops so the same click cannot also link. Otherwise
				// the waiting node gets an edge to the clicked node; the edge is added directly,
				// so ConnectNodes' duplicate checks do not apply.
				if (m_NodeSelected != null && m_NodeSelected == m_LLvlNode[i])
				{
					m_NodeSelected = null;
				}
				else
				{
					if (m_NodeSelected == null)
					{
						m_NodeSelected = m_LLvlNode[i];
						break;
					}
					else
					{
						m_NodeSelected.m_LNodesNext.Add(m_LLvlNode[i]);
						m_LLvlNode[i].m_LNodesPrec.Add(m_NodeSelected);

						m_NodeSelected = null;
						ComputeLineBetweenNode(m_LLvlNode);
					}
				}
			}
		}
	}

	/// <summary>
	/// SelectNode
	/// Permet de retourner le noeud selectionné
	/// </summary>
	/// <returns>
	/// The node.
	/// </returns>
	/// <param name='_pos'>
	///  position du noeud
	///  </param>
	public LvlNode SelectNode(Vector2 _pos)
	{
		// Returns the first node whose icon rect contains _pos, or null. Where icons overlap, the
		// node earlier in the list wins.
		Rect ptr = new Rect(0, 0, m_TxtIcoLvl.width, m_TxtIcoLvl.height);
		for (int i = 0; i < m_LLvlNode.Count; ++i)
		{
			ptr.x = m_LLvlNode[i].m_IcoPosition.x;
			ptr.y = m_LLvlNode[i].m_IcoPosition.y;

			if (ptr.Contains(_pos))
			{
				return m_LLvlNode[i];
			}
		}
		return null;
	}

	public bool SegmentIntersectRectangle(Rect _rct, Vector2 _pt1, Vector2 _pt2)
	{
		// Unpacks the rect into min and max corners for the double overload.
		return SegmentIntersectRectangle(_rct.x, _rct.y, _rct.x + _rct.width, _rct.y + _rct.height, _pt1.x, _pt1.y, _pt2.x, _pt2.y);
	}
	/// <summary>
	/// Clips the segment's x range to the rectangle, evaluates the segment's line at the clipped
	/// ends to get a y range, and reports a hit when that range overlaps the rectangle's. For rect
	/// (0,0)-(10,10) and segment (-5,5)-(15,5), x clips to 0..10 and y is 5 at both ends, which
	/// lies inside 0..10, so the result is true.
	/// </summary>
	public bool SegmentIntersectRectangle(
		double a_rectangleMinX,
		double a_rectangleMinY,
		double a_rectangleMaxX,
		double a_rectangleMaxY,
		double a_p1x,
		double a_p1y,
		double a_p2x,
		double a_p2y)
	{
		// Find min and max X for the segment
		double minX = a_p1x;
		double maxX = a_p2x;

		if (a_p1x > a_p2x)
		{
			minX = a_p2x;
			maxX = a_p1x;
		}

		// Find the intersection of the segment's and rectangle's x-projections
		if (maxX > a_rectangleMaxX)
		{
			maxX = a_rectangleMaxX;
		}

		if (minX < a_rectangleMinX)
		{
			minX = a_rectangleMinX;
		}

		if (minX > maxX) // If their projections do not intersect return false
		{
			return false;
		}

		// Find corresponding min and max Y for min and max X we found before
		double minY = a_p1y;
		double maxY = a_p2y;

		double dx = a_p2x - a_p1x;

		// For a near-vertical segment the slope is not computed, and the y range stays the
		// endpoints' own values.
		if (Mathf.Abs((float)dx) > 0.0000001)
		{
			double a = (a_p2y - a_p1y) / dx;
			double b = a_p1y - a * a_p1x;
			minY = a * minX + b;
			maxY = a * maxX + b;
		}

		// A falling segment yields its y values in reverse order, so they are swapped.
		if (minY > maxY)
		{
			double tmp = maxY;
			maxY = minY;
			minY = tmp;
		}

		// Find the intersection of the segment's and rectangle's y-projections
		if (maxY > a_rectangleMaxY)
		{
			maxY = a_rectangleMaxY;
		}

		if (minY < a_rectangleMinY)
		{
			minY = a_rectangleMinY;
		}

		if (minY > maxY) // If Y-projections do not intersect return false
		{
			return false;
		}

		return true;
	}


	//Enregistre les différents LvlNode (ainsi que les connection entre les noeuds)
	public static IDictionary MenuLvlInfoToData(List<LvlNode> _LNode,
															string _Background,
															string _Foreground)
	{
		//A partir de maintenant
		//On parle de l'objet JSON de la forme 
		// { "Key" : data }
		//ou data peut être une liste de (int,char,float,string) ou d'autres JSON
		IDictionary data = new Dictionary<string, object>();
		data.Add("Fond", _Background);
		data.Add("Foreground", _Foreground);

		data.Add("NbrLevel", _LNode.Count);


		// Keys Lvl_0, Lvl_1 and so on follow list order, while each entry holds the node's own ID.
		// The loop runs to BtFinder.m_LPto.Count, and the callers here pass nodes built from that
		// same list, so the counts match.
		IDictionary listLevel = new Dictionary<string, object>();
		for (int i = 0; i < BtFinder.m_LPto.Count; ++i)
		{
			listLevel.Add("Lvl_" + i, _LNode[i].ToNodeInfo());
		}
		data.Add("ListLevel", listLevel);


		return data;
	}

	public static List<LvlNode> CreateListeNodeFromLPto(List<MthLevelPto> _Lpto)
	{
		// Builds one node per level in a snake layout: rows of nine, placed 80 px apart, with 150
		// px between rows and odd indexes 50 px lower. Even rows run left to right from x = 150,
		// odd rows right to left from x = 790. For i = 9 the second row starts at (790, 350). Each
		// node is chained to the previous one, and the lines are rebuilt.
		List<LvlNode> LNode = new List<LvlNode>();
		int NbNode = _Lpto.Count;
		int line = 0;
		int nbCol = 0;
		for (int i = 0; i < NbNode; i++)
		{
			if (line % 2 == 0)
			{
				AddNode(LNode, new Vector2(150 + nbCol * 80, 150 + line * 150 + i % 2 * 50));
			}
			else
			{
				AddNode(LNode, new Vector2(790 - nbCol * 80, 150 + line * 150 + i % 2 * 50));
			}

			nbCol++;
			if (nbCol > 8)
			{
				nbCol = 0;
				line++;
			}
			if (i > 0)
			{
				ConnectNodes(LNode[i - 1], LNode[i]);
			}
		}
		ComputeLineBetweenNode(LNode);
		return LNode;
	}

	//Load file
	public bool LoadFile(string _fileName)
	{
		// Keeps the current background and foreground names when a key is missing or empty, loads
		// their textures, then loads the nodes through LoadNodeFile. It returns false only when
		// the file is missing.
		string path = m_DataChapterPath + "/" + _fileName + ".txt";
		string jsonString = string.Empty;

		if (!File.Exists(path))
			return false;

		jsonString = FileUtil.LoadFileInTxt(path, false);


		Dictionary<string, object> datas = Json.Deserialize(jsonString) as Dictionary<string, object>;
		string fondLevelName = GetValue<string>(datas, "Fond", string.Empty);
		if (fondLevelName != string.Empty)
		{
			m_FondLevelName = fondLevelName;
			TextureUtil.LoadFromBytes(ref m_FondTxt, m_FondLevelName);
		}

		string fgName = GetValue<string>(datas, "Foreground", string.Empty);
		if (fgName != string.Empty)
		{
			m_ForegroundName = fgName;
			TextureUtil.LoadFromBytes(ref m_FgTex, m_ForegroundName);
		}


		if (m_FondTxt != null)
		{
			m_RectTxtFond.width = Screen.width;
			m_RectTxtFond.height = Screen.height;
		}

		LoadNodeFile(_fileName);

		return true;
	}


	/// <summary>
	/// ComputeListEquationString
	/// permet le calcul la liste des equations du chapitre
	/// </summary>
	public void ComputeListEquationString(string _sz)
	{
		// Refills the list with one printed equation per level in BtFinder.m_LPto, in list order.
		if (m_LEquationFile != null)
		{
			m_LEquationFile.Clear();
		}

		for (int i = 0; i < BtFinder.m_LPto.Count; ++i)
		{
			m_LEquationFile.Add(BtFinder.m_LPto[i].m_EqtLine.Print());
		}
	}

	public void CheckChapterSelectedData(string _sz)
	{
		// Starts from an empty editor: erases the map and the level list before the chosen chapter
		// is loaded.
		m_BtEraseAll.SimulClicked();
		BtFinder.m_LPto.Clear();
		DirectoryInfo dirInfo = new DirectoryInfo(_sz);


		string chapterName = dirInfo.Name;

		string chapterFilePath = FileUtil.GetExternDataPath() + "/../Target/ChaptersData/";

		chapterFilePath = FileUtil.ConvertFilePathToResourcePath(chapterFilePath);

		// The data folder is ChaptersData plus the chosen folder's name, not the chosen folder
		// itself.
		m_DataChapterPath = chapterFilePath + chapterName;


		//If there is no default data for this chapter we create it
		if (Directory.Exists(chapterFilePath + chapterName))
		{
			//current chapter file exist!
			LoadFile("MenuLvl");
			BtFinder.m_LPto = ComputeLvlPtoListFromChapter(m_DataChapterPath);
			ComputeListEquationString(_sz);
		}
		else
		{
			//current chapter file doesnt already exist
			Directory.CreateDirectory(chapterFilePath + chapterName);
			// A new folder is filled with files generated from the now empty level list and then
			// read back. Both branches therefore end with m_LPto, the nodes and the labels loaded
			// from disk.
			SaveAndGenerateFiles(m_DataChapterPath, m_FondLevelName, m_ForegroundName);
			BtFinder.m_LPto = ComputeLvlPtoListFromChapter(m_DataChapterPath);

			LoadFile("MenuLvl");
			ComputeListEquationString(_sz);

		}


		m_BtFinder.SimulClicked();
	}

	public List<MthLevelPto> ComputeLvlPtoListFromChapter(string _ChapterFile)
	{
		List<MthLevelPto> lLvlPto = new List<MthLevelPto>();

		// Expects ChapterData.txt to hold a levels array whose entries each contain a config
		// object; the casts throw if the shape differs. Each config becomes one MthLevelPto, in
		// file order.
		string chapterPath = _ChapterFile + "/ChapterData.txt";

		string jsonString = FileUtil.LoadFileInTxt(chapterPath, false);

		Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(jsonString);
		List<object> levels = (List<object>)dict["levels"];

		// pour chaque node de chapter creator
		for (int index = 0; index < levels.Count; index++)
		{
			MthLevelPto level = new MthLevelPto();

			// decode le niveau
			Dictionary<string, object> levelInfo = (Dictionary<string, object>)levels[index];
			Dictionary<string, object> config = (Dictionary<string, object>)levelInfo["config"];

			level.SetDataFromJson(config, true);
			lLvlPto.Add(level);


		}
		return lLvlPto;
	}


	public static void GenerateJSONChapter(List<LvlNode> _lLvlNode)
	{
		Dictionary<string, object> dicoChapter = new Dictionary<string, object>();
		dicoChapter.Add("chapterId", GetChapterRelativName(m_DataChapterPath));


		//CALCULATING NBR STAR 
		int nbStarMax = 0;
		// Each level counts 3 stars, 2 when only the Yum star shows, and 1 when neither star
		// shows. A level that shows the move-count star counts 3 whether or not Yum shows. One
		// level with both flags off plus one with only Yum gives 1 + 2 = 3. Levels with no
		// matching node are skipped.
		for (int index = 0; index < BtFinder.m_LPto.Count; ++index)
		{
			if (index < _lLvlNode.Count)
			{
				MthLevelPto curLevel = BtFinder.m_LPto[index];
				int nbStar = 3;
				if (curLevel.m_ShowStarYum && !curLevel.m_ShowStarNbCoup)
				{
					nbStar = 2;
				}
				else if (!curLevel.m_ShowStarYum && !curLevel.m_ShowStarNbCoup)
				{
					nbStar = 1;
				}

				nbStarMax += nbStar;
			}
		}
		dicoChapter.Add("nbStarMax", nbStarMax);


		List<object> levels = new List<object>();
		dicoChapter.Add("levels", levels);

		string gString = string.Empty;

		for (int index = 0; index < BtFinder.m_LPto.Count; ++index)
		{
			if (index < _lLvlNode.Count)
			{
				// Serialising and parsing again turns the level data into plain MiniJSON
				// dictionaries separate from the level object. levelId is then set on that copy to
				// the node's ID as a string.
				Dictionary<string, object> curLvl = (Dictionary<string, object>)BtFinder.m_LPto[index].DataToJson();
				gString = Json.Serialize(curLvl, false);
				Dictionary<string, object> curlvlDeserialized = (Dictionary<string, object>)Json.Deserialize(gString);
				curlvlDeserialized["levelId"] = _lLvlNode[index].m_LvlID.ToString();
				levels.Add(curlvlDeserialized);
			}
		}

		// The file goes to m_DataChapterPath rather than a parameter, so the static path must
		// already point at the chapter.
		string jsonString = Json.Serialize(dicoChapter, true);
		FileUtil.SaveTxtInFile(jsonString, m_DataChapterPath + "/ChapterData.txt", false);
	}

	public static string GetChapterRelativName(string _sz)
	{
		char[] slash = { '/', '\\' };

		// Finds the last '/' or '\\' in m_DataChapterPath and cuts _sz at that same position. The
		// callers here pass m_DataChapterPath itself, so the result is its last segment:
		// ".../ChaptersData/05" gives "05".
		int lstIndex = m_DataChapterPath.LastIndexOfAny(slash);

		return _sz.Substring(lstIndex + 1);
	}
	public static void CopyFilesInApplication()
	{
		string appPath = FileUtil.GetExternDataPath();
		string relaitveName = GetChapterRelativName(m_DataChapterPath);

		// Copies overwrite existing files. For chapter "05" the targets are Chapter05.txt and
		// MenuLevel05.txt in the external data folder.
		File.Copy(m_DataChapterPath + "/ChapterData.txt", appPath + "/Chapter" + relaitveName + ".txt", true);
		File.Copy(m_DataChapterPath + "/MenuLvl.txt", appPath + "/MenuLevel" + relaitveName + ".txt", true);
	}

	//------------------------
	private void EventNewDirectory(string _sz)
	{
		// Clears the levels and nodes, then picks the first free name under _sz: 01, 02 … 09, 10,
		// 11. One-digit numbers get a leading zero.
		BtFinder.m_LPto.Clear();
		m_LLvlNode.Clear();
		int index = 1;
		string fileName = string.Empty;
		if (index < 10)
			fileName += "0";
		fileName += index.ToString();

		//Chapter name = 001,002,003,004,005...
		DirectoryInfo dirInfo = new DirectoryInfo(_sz);
		while (Directory.Exists(dirInfo.FullName + "/" + fileName))
		{
			index++;

			fileName = string.Empty;
			if (index < 10)
				fileName += "0";
			fileName += index.ToString();
		}
		fileName = dirInfo.FullName + "/" + fileName; //here we get the full name of the directory that we want to create;


		fileName = Directory.CreateDirectory(fileName).FullName;

		//Get All directories and find the index of "fileName";
		DirectoryInfo[] rootDirs = dirInfo.GetDirectories();
		// Finds the new folder's index among _sz's subdirectories so the finder selects it.
		for (int i = 0; i < rootDirs.Length; ++i)
		{
			if (rootDirs[i].FullName == fileName)
			{
				m_BtFinder.setIndex(i);
				break;
			}
		}
		//create new level
		m_DataChapterPath = fileName;
		// The new chapter gets files generated from the empty level list.
		SaveAndGenerateFiles(m_DataChapterPath, m_FondLevelName, m_ForegroundName);
	}
	private void EventDelDirectory(string _sz)
	{

		DirectoryInfo dirInfo = new DirectoryInfo(_sz);
		DirectoryInfo[] rootDirs = dirInfo.GetDirectories();
		// Deletes, with all its contents, the subdirectory whose position matches
		// BtFinder.m_IndexSelected. With no match, nothing is deleted and the selection is kept.
		for (int i = 0; i < rootDirs.Length; ++i)
		{
			if (i == BtFinder.m_IndexSelected)
			{
				Directory.Delete(rootDirs[i].FullName, true);
				m_BtFinder.setIndex(-1);
				break;
			}
		}
	}

	private void EventDuplicateDirectory(string _sz)
	{
		DirectoryInfo dirParents = new DirectoryInfo(_sz);
		DirectoryInfo[] rootDirs = dirParents.GetDirectories();
		DirectoryInfo rootDirDesc = null;
		DirectoryInfo rootDirAsc = null;
		// Records the selected folder as the source before EventNewDirectory changes the
		// selection.
		for (int i = 0; i < rootDirs.Length; ++i)
		{
			if (i == BtFinder.m_IndexSelected)
			{
				rootDirDesc = new DirectoryInfo(rootDirs[i].FullName);
				break;
			}
		}

		//create new Directory
		EventNewDirectory(_sz);

		// Lists the folders again and takes the one now selected, the newly created folder, as the
		// destination.
		rootDirs = dirParents.GetDirectories();
		for (int i = 0; i < rootDirs.Length; ++i)
		{
			if (i == BtFinder.m_IndexSelected)
			{
				rootDirAsc = new DirectoryInfo(rootDirs[i].FullName);
				break;
			}
		}

		if (rootDirDesc != null && rootDirAsc != null)
		{
			FileInfo[] lFileInfo = rootDirDesc.GetFiles();
			for (int i = 0; i < lFileInfo.Length; ++i)
			{
				// Files with the same name, such as those just generated for the new chapter, are
				// deleted first, because File.Copy without overwrite throws when the target
				// exists.
				if (File.Exists(rootDirAsc.FullName + "/" + lFileInfo[i].Name))
				{
					File.Delete(rootDirAsc.FullName + "/" + lFileInfo[i].Name);
				}
				File.Copy(lFileInfo[i].FullName, rootDirAsc.FullName + "/" + lFileInfo[i].Name);
			}

			for (int i = 0; i < rootDirs.Length; ++i)
			{
				if (rootDirs[i].FullName == rootDirAsc.FullName)
				{
					m_BtFinder.setIndex(i);
					break;
				}
			}

			// Points the editor at the copy, reloads its map and levels, then regenerates its
			// files so chapterId and the external copies use the new folder's name.
			m_DataChapterPath = rootDirAsc.FullName;

			LoadFile("MenuLvl");
			BtFinder.m_LPto = ComputeLvlPtoListFromChapter(m_DataChapterPath);
			ComputeListEquationString(_sz);

			SaveAndGenerateFiles(m_DataChapterPath, m_FondLevelName, m_ForegroundName);
		}
	}

	public void InvertToLvl(LvlNode _n1, LvlNode _n2)
	{
		// Swaps the two levels in BtFinder.m_LPto by node ID, so both IDs must be valid indexes
		// there. When the same node is picked twice, the method only leaves the tool.
		MthLevelPto genLvl1 = BtFinder.m_LPto[_n1.m_LvlID];
		MthLevelPto genLvl2 = BtFinder.m_LPto[_n2.m_LvlID];

		if (_n1 == _n2)
		{
			m_BtInvert.SimulClicked();
			return;
		}
		BtFinder.m_LPto[_n1.m_LvlID] = genLvl2;
		BtFinder.m_LPto[_n2.m_LvlID] = genLvl1;

		// After the swap the map is rebuilt with the default layout, saved, and the chapter
		// reloaded. SimulClicked then leaves invert mode, and the finder is closed.
		m_LLvlNode = CreateListeNodeFromLPto(BtFinder.m_LPto);

		SaveAndGenerateFiles(m_BtFinder.dI.FullName, m_FondLevelName, m_ForegroundName);

		CheckChapterSelectedData(m_BtFinder.dI.FullName);
		m_BtInvert.SimulClicked();
		m_BtFinder.m_Open = false;

	}

	public void GenerateFileEquationListe()
	{
		// Scans Resources/LevelDB2 and writes a readable report of every chapter file to
		// Target/ListeEquation.txt.
		string devicePath = Application.dataPath + "/Resources/LevelDB2";

		DirectoryInfo dirInfo = new DirectoryInfo(devicePath);

		FileInfo[] files = dirInfo.GetFiles();

		// File.Create creates or empties the report first; the final WriteAllText replaces its
		// whole content.
		File.Create(Application.dataPath + "/../Target/ListeEquation.txt").Close();
		string stringToWrite = string.Empty;
		for (int i = 0; i < files.Length; ++i)
		{
			string fileName = files[i].Name;
			List<MthLevelPto> CRTlPtoList = new List<MthLevelPto>();

			if (fileName.StartsWith("Chapter") && !fileName.EndsWith("old.txt") &&
				files[i].Extension == ".txt")
			{
				// Takes the two characters after "Chapter", so Chapter05.txt gives "05".
				string chapterName = fileName.Substring(7, fileName.Length - 7);
				chapterName = chapterName.Substring(0, 2);

				string jsonString = FileUtil.LoadFileInTxt(files[i].FullName, false);
				// Files whose JSON is not an object are skipped.
				if (Json.Deserialize(jsonString) is Dictionary<string, object>)
				{
					Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(jsonString);
					List<object> levels = (List<object>)data["levels"];

					for (int index = 0; index < levels.Count; index++)
					{
						MthLevelPto level = new MthLevelPto();

						// decode le niveau
						Dictionary<string, object> levelInfo = (Dictionary<string, object>)levels[index];
						Dictionary<string, object> config = (Dictionary<string, object>)levelInfo["config"];

						level.SetDataFromJson(config, true);
						CRTlPtoList.Add(level);
					}

					stringToWrite += "Chapitre :" + chapterName + "\n";
					for (int i1 = 0; i1 < CRTlPtoList.Count; ++i1)
					{
						// Each level lists its equation, its decoded deck cards, its best solution
						// or "No best solution", and its best move count.
						stringToWrite += "\n Eqt " + (i1 + 1) + "\t:\t";
						stringToWrite += CRTlPtoList[i1].m_EqtLine.Print();
						stringToWrite += "\n Deck : ";

						for (int j = 0; j < CRTlPtoList[i1].m_LDeckCardStr.Count; ++j)
						{
							bool winCondTest = true;
							MthCardBase CRTCard =
								MthCardDecoder.Decode(ref winCondTest, CRTlPtoList[i1].m_LDeckCardStr[j]);
							stringToWrite += CRTCard.Print() + " ";
						}

						stringToWrite += "\n Best Solution : ";
						if (CRTlPtoList[i1].m_BestSolution != null)
							stringToWrite += CRTlPtoList[i1].m_BestSolution.Print();
						else
							stringToWrite += "No best solution";
						stringToWrite += "\n Nbr coups : " + CRTlPtoList[i1].m_BestCountPossible;


						stringToWrite += "\n\n";

					}


					stringToWrite += "\n\n";
				}

			}
		}
		File.WriteAllText(Application.dataPath + "/../Target/ListeEquation.txt", stringToWrite);
	}

	/// <summary>
	/// DecodeChapterInfoFromJSON
	/// Permet de charger un fichier du type chapter
	/// </summary>
	public static bool DecodeChapterInfoFromJSON(string _String,
												 ref string _BgStr,
												 ref string _FgStr,
												 ref List<LvlNode> _LNode)
	{
		// Returns false when the text is not a JSON object or has no ListLevel. Background and
		// foreground are set only when the nodes decode, and a non-string value sets them to null.
		IDictionary datas = Json.Deserialize(_String) as IDictionary;

		if (datas == null)
			return false;
		bool test = DecodeNodesFromJSON(datas, ref _LNode);

		if (test)
		{
			if (datas.Contains("Fond"))
				_BgStr = datas["Fond"] as string;

			if (datas.Contains("Foreground"))
				_FgStr = datas["Foreground"] as string;
		}

		return test;
	}

	public static bool DecodeNodesFromJSON(string _String,
											ref List<LvlNode> _LNode)
	{
		IDictionary datas = Json.Deserialize(_String) as IDictionary;

		if (datas == null)
			return false;

		return DecodeNodesFromJSON(datas, ref _LNode);
	}

	public static bool DecodeNodesFromJSON(IDictionary _JSONdata,
											ref List<LvlNode> _LNode)
	{
		// Decodes in two passes. DecodeNode first creates all nodes with their IDs and positions,
		// then links are added from each entry's NodesNext, so link targets exist whatever the
		// entry order. NodesPrec is rebuilt by ConnectNodes rather than read.
		List<LvlNode> data = new List<LvlNode>();        //Liste de sortie
		//Décodage et vérification de nullité
		if (!_JSONdata.Contains("ListLevel"))
			return false;

		IDictionary listLvlInfo = _JSONdata["ListLevel"] as IDictionary;

		//Décodage des différents node dans une liste 
		data = DecodeNode(listLvlInfo);

		foreach (var value in listLvlInfo.Values)
		{
			IDictionary carTmp = value as IDictionary;

			List<object> _next = GetValue<List<object>>(carTmp as IDictionary<string, object>, "NodesNext", null);
			// MiniJSON gives whole numbers as int, as the level loader also expects (MthLevelPto.AsInt).
			// The default 0 is used only when the key is missing.
			int index = Int32.Parse(GetValue<int>(carTmp as IDictionary<string, object>, "Lvl_index", 0).ToString());

			for (int i = 0; i < _next.Count; ++i)
			{
				// Link ends are resolved by ID, taking the first match. An unknown ID gives null,
				// and ConnectNodes then drops that link.
				ConnectNodes(getNodeByID(data, index), getNodeByID(data, Int32.Parse(_next[i].ToString())));
			}

		}

		_LNode = data;

		return true;
	}

	public static List<LvlNode> DecodeNode(IDictionary _lvlinfo)
	{
		List<LvlNode> LNode = new List<LvlNode>();
		foreach (var value in _lvlinfo.Values)
		{
			//Convert from json (type objet) to dictionnary where we find again every keys and get the value assigned to that key
			IDictionary carTmp = value as IDictionary;

			LvlNode tmp = new LvlNode();
			// A missing Lvl_index gives ID 0. Pos must hold at least an x and a y value.
			tmp.m_LvlID = Int32.Parse(GetValue<int>(carTmp as IDictionary<string, object>, "Lvl_index", 0).ToString());

			List<object> pos = GetValue<List<object>>(carTmp as IDictionary<string, object>, "Pos", null);
			tmp.m_IcoPosition.x = float.Parse(pos[0].ToString());
			tmp.m_IcoPosition.y = float.Parse(pos[1].ToString());

			LNode.Add(tmp);
		}
		return LNode;
	}

	/// <summary>
	/// Returns the value cast to T when the key exists, else the default. A value of another type
	/// makes the cast throw instead of falling back.
	/// </summary>
	public static T GetValue<T>(IDictionary<string, object> _Data, string _key, T _defaultValue)
	{
		if (_Data.ContainsKey(_key))
		{
			return (T)_Data[_key];
		}
		return _defaultValue;
	}

	/// <summary>
	/// Adds the edge From to To in both lists. It returns false and changes nothing when either
	/// node is null or the two are already linked in either direction, so it never adds a duplicate
	/// edge or a two-node cycle.
	/// </summary>
	public static bool ConnectNodes(LvlNode _From, LvlNode _To)
	{
		if (_From == null || _To == null)
		{
			return false;
		}

		if (_From.m_LNodesPrec.Contains(_To) || _From.m_LNodesNext.Contains(_To))
		{
			return false;
		}

		if (_To.m_LNodesPrec.Contains(_From) || _To.m_LNodesNext.Contains(_From))
		{
			return false;
		}

		_From.m_LNodesNext.Add(_To);
		_To.m_LNodesPrec.Add(_From);
		return true;
	}

	/// <summary>
	/// Linear search returning the first node with this ID, or null.
	/// </summary>
	public static LvlNode getNodeByID(List<LvlNode> _LNode, int _ID)
	{
		for (int i = 0; i < _LNode.Count; ++i)
		{
			if (_LNode[i].m_LvlID == _ID)
			{
				return _LNode[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns false when the file is missing or is not a JSON object; otherwise it decodes as the
	/// dictionary overload does.
	/// </summary>
	public static bool DecodeNodesFromJSON(string _FileName,
											ref List<LvlNode> _LNode,
											bool _externFile)
	{
		string jsonString = string.Empty;

		if (!File.Exists(_FileName))
			return false;
		jsonString = FileUtil.LoadFileInTxt(_FileName, false);

		IDictionary datas = Json.Deserialize(jsonString) as IDictionary;



		if (datas == null)
			return false;
		return DecodeNodesFromJSON(datas, ref _LNode);
	}
}
