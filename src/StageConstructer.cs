/*
 * Builds a grid level from text, where each character picks a prefab slot, and instantiates those
 * prefabs into the scene. Start copies the inspector settings into static fields, parses an
 * optional multi-map file with ReadData, then builds stage1st. Every Build overload fills the
 * shared static stage array, from text, a given array or a stored map. Each then calls Build(),
 * which places one instance per non-negative cell and records the bounds in stageEdge and
 * stageNext. ReadData keeps all maps in one flat byte buffer indexed by mapStatus, which
 * Build(int) and GetStage read back.
 */
using System;
using System.Collections;
using UnityEngine;


public class StageConstructer : MonoBehaviour {
	public GameObject[] ChipPrefab = new GameObject[10];
	private static GameObject[] chipPrefab = null;
	static string[] chipName = new string[10];
	public TextAsset stage1st;
	public TextAsset stageData;
	
	public float GridSizeX = 1.0f;
	public float GridSizeY = 1.0f;
	private static float gridSizeX;
	private static float gridSizeY;
	
	public int PlaneMode;					//Editor setting
	public static int planeMode;			//Game setting
	const int PLANE_MODE_XY = 0;
	const int PLANE_MODE_XZ = 1;
	public static int[,] stage;
	public static Vector3 origin;
	public static Rect stageEdge;
	public static Rect stageNext;
	public static MapStatus[] mapStatus;
	private static byte[] mapData;

	/// <summary>
	/// A cell's value is its character's index here minus one. Space becomes -1 and unlisted
	/// characters -2, both empty; digits 0 to 9 become prefab slots 0 to 9.
	/// </summary>
	const string chipTable = " 0123456789";
	
	void Start () {
		// The static field refers to the inspector array itself, so SetChip edits both; SetChip
		// before Start fails because chipPrefab is still null.
		chipPrefab = ChipPrefab;
		planeMode = PlaneMode;
		gridSizeX = GridSizeX;
		gridSizeY = GridSizeY;
		for (int i = 0; i < chipPrefab.Length; i++) {
			if (chipPrefab[i] == null) continue;
			chipName[i] = chipPrefab[i].name;
		}
		origin = gameObject.transform.position;
		if (stageData != null) ReadData(stageData);
		if (stage1st != null) Build(stage1st);
	}

	public static void SetChip(int idx, string res, string nam)
	{
		chipPrefab[idx] = Resources.Load(res) as GameObject;
		chipName[idx] = nam;
	}

	/// <summary>
	/// Width is the longest line; shorter lines leave their trailing cells empty (-1).
	/// </summary>
	public static void Build (TextAsset stageData) {
		int sx = 0;
		int sy = 0;
		int count = 0;
		// A trailing newline ends the last row; it does not start another.
		string[] line = stageData.text.TrimEnd('\r', '\n').Split('\n');
		for (int i = 0; i < line.Length; i++) {
			// Strips the carriage return of CRLF lines so it neither widens the grid nor becomes a
			// cell.
			line[i] = line[i].Replace("\r", String.Empty);
		}
		for (int i = 0; i < line.Length; i++) {
			sx = Math.Max (line[i].Length, sx);
		}
		sy = line.Length;
		stage = new int[sx, sy];
		for (int y = 0; y < line.Length; y++) {
			for (int x = 0; x < sx; x++) {
				stage[x, y] = -1;
			}
			for (int x = 0; x < line[y].Length; x++) {
				// Example: the line "1 0" gives cells 1, -1, 0.
				stage[x, y] = chipTable.IndexOf(line[y].Substring(x, 1)) - 1;
				if (0 <= stage[x, y]) {
					count++;
				}
			}
		}
		Build();
	}

	public static void Build (int[,] stageData) {
		// Keeps the caller's array itself, so later changes to it alter stage.
		stage = stageData;
		Build();
	}
	
	public static void Build (int stageNumber) {
		int sx = mapStatus[stageNumber].sizeX;
		int sy = mapStatus[stageNumber].sizeY;
		stage = new int[sx, sy];
		for (int y = 0; y < sy; y++) {
			for (int x = 0; x < sx; x++) {
				// Maps are stored row by row, sizeX bytes per row; the sbyte cast turns a stored
				// 255 back into -1.
				stage[x, y] =  (sbyte)mapData[mapStatus[stageNumber].Offset + (y * sx) + x];
			}
		}
		Build();
	}

	/// <summary>
	/// Every non-negative cell must be a slot with a loaded prefab and name.
	/// </summary>
	public static void Build () {
		int sx = stage.GetLength(0);
		int sy = stage.GetLength(1);
		GameObject obj = null;
		if (planeMode == PLANE_MODE_XY) {
			for (int y = 0; y < sy; y++) {
				for (int x = 0; x < sx; x++) {
					if (stage[x, y] < 0) continue;
					obj = Instantiate (chipPrefab[stage[x, y]], new Vector3 (0.0f, 0.0f), Quaternion.identity);
					obj.name = chipName[stage[x, y]];
					// Columns are centered on origin.x using integer -sx / 2, and text row 0 sits
					// lowest, so the file appears upside down. With sx = 5, grid size 1 and
					// origin.x 0, x centers run from -1.5 to 2.5.
					obj.transform.position = new Vector3 (origin.x + (-sx / 2 + x) * gridSizeX + gridSizeX / 2, origin.y + (y) * gridSizeY + gridSizeY / 2, origin.z);
				}
			}
			// stageEdge holds the centers of the outermost cells: xMin -1.5 and xMax 2.5 in that
			// example.
			stageEdge.xMin = origin.x + -sx / 2 * gridSizeX + gridSizeX / 2;
			stageEdge.xMax = origin.x + (-sx / 2 + sx - 1) * gridSizeX + gridSizeX / 2;
			stageEdge.yMin = origin.y + 0 * gridSizeY + gridSizeY / 2;
			stageEdge.yMax = origin.y + (sy - 1) * gridSizeY + gridSizeY / 2;
		}
		if (planeMode == PLANE_MODE_XZ) {
			for (int x = 0; x < sx; x++) {
				for (int y = 0; y < sy; y++) {
					if (stage[x, y] < 0) continue;
					obj = Instantiate (chipPrefab[stage[x, y]], new Vector3 (0.0f, 0.0f), Quaternion.identity);
					obj.name = chipName[stage[x, y]];
					// Rows run along z and are centered the same way as columns; stageEdge's y
					// fields then hold z values.
					obj.transform.position = new Vector3 (origin.x + (-sx / 2 + x) * gridSizeX + gridSizeX / 2, origin.y, origin.z + (-sy / 2 + y) * gridSizeY + gridSizeY / 2);
				}
			}
			stageEdge.xMin = origin.x + -sx / 2 * gridSizeX + gridSizeX / 2;
			stageEdge.xMax = origin.x + (-sx / 2 + sx - 1) * gridSizeX + gridSizeX / 2;
			stageEdge.yMin = origin.z + -sy / 2 * gridSizeY + gridSizeY / 2;
			stageEdge.yMax = origin.z + (-sy / 2 + sy - 1) * gridSizeY + gridSizeY / 2;
		}
		// stageNext widens stageEdge by half a cell on each side, reaching the grid's outer
		// border: -2 to 3 in the example.
		stageNext.xMin = stageEdge.xMin - gridSizeX / 2;
		stageNext.xMax = stageEdge.xMax + gridSizeX / 2;
		stageNext.yMin = stageEdge.yMin - gridSizeY / 2;
		stageNext.yMax = stageEdge.yMax + gridSizeY / 2;
	}

	public struct MapStatus {
		public UInt16 sizeX;
		public UInt16 sizeY;
		public UInt32 Offset;
	}

	public static void ReadData (string resName) {
		TextAsset stageData = Resources.Load(resName) as TextAsset;
		ReadData(stageData);
	}

	/// <summary>
	/// A map starts at a line beginning .Map, and the file stops at .End; non-empty lines in
	/// between are rows. Rows before the first .Map form a map at offset 0. Lines after .End are
	/// ignored, and the last map is stored only if an .End line closes it.
	/// </summary>
	public static void ReadData (TextAsset stageData) {
		ArrayList lst = new ArrayList();
		ArrayList lstMap = new ArrayList();

		UInt32 offset = 0;
		MapStatus status = new MapStatus();
		ArrayList rows = new ArrayList();
		string[] line = stageData.text.Replace("\r", String.Empty).Split('\n');
		for (int i = 0; i < line.Length; i++) {
			if (line[i].StartsWith(".Map") || line[i].StartsWith(".End")) {
				// Packs the rows gathered for the map just finished at its final width, before
				// status is reset.
				offset = PackRows(lstMap, rows, status.sizeX, offset);
			}
			if (line[i].StartsWith(".Map")) {
				// Adds an entry only when rows came before, so the first .Map stores no empty map.
				if (status.sizeX != 0 && status.sizeY != 0) {
					lst.Add (status);
				}
				status.Offset = offset;
				status.sizeX = 0;
				status.sizeY = 0;
				continue;
			}
			if (line[i].StartsWith(".End")) {
				// Added even if empty, so .End right after .Map stores a zero-size map.
				lst.Add (status);
				break;
			}
			if (line[i] == String.Empty) {
				continue;
			}
			rows.Add (line[i]);
			status.sizeX = (UInt16)Math.Max (status.sizeX, (UInt16)line[i].Length);
			status.sizeY++;
		}

		mapStatus = (MapStatus[])lst.ToArray(typeof(MapStatus));
		mapData = (byte[])lstMap.ToArray(typeof(byte));
	}

	/// <summary>
	/// Stores a map's rows, each padded with empty cells to the widest row, since reads step by that
	/// width; returns the offset after them.
	/// </summary>
	static UInt32 PackRows (ArrayList lstMap, ArrayList rows, int sizeX, UInt32 offset) {
		foreach (string row in rows) {
			for (int x = 0; x < sizeX; x++) {
				// Casting -1 to byte stores 255. Example: width 3 and row "1" store 1, 255, 255.
				lstMap.Add ((byte)(x < row.Length ? chipTable.IndexOf(row.Substring(x, 1)) - 1 : -1));
				offset++;
			}
		}
		// Emptied so the next map starts with no rows.
		rows.Clear();
		return offset;
	}

	/// <summary>
	/// Decodes the same way as Build(int) but returns a new array and leaves stage untouched.
	/// </summary>
	public static int[,] GetStage (int stageNumber) {
		int sx = mapStatus[stageNumber].sizeX;
		int sy = mapStatus[stageNumber].sizeY;
		int[,] result = new int[sx, sy];
		for (int y = 0; y < sy; y++) {
			for (int x = 0; x < sx; x++) {
				result[x, y] =  (sbyte)mapData[mapStatus[stageNumber].Offset + (y * sx) + x];
			}
		}
		return result;
	}
}
