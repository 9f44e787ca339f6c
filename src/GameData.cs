/*
 * Loads comma-separated text tables from Resources into memory and answers small SQL-like queries
 * on them. InitGamedata reads three fixed tables; Read_TextAsset turns each file into rows of
 * trimmed cells, and Read_GameData keys each data row by the header row and stores the list of
 * rows in hashItemListData under the table name. GetGameData splits a query such as "select * from
 * character where id = '3'" into clauses, filters the stored rows with the operators registered in
 * Awake, applies a limit and keeps only the chosen columns. Awake fills the keyword and operator
 * maps that every query depends on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
///  게임 데이터 전반을 담당하는 클래스(공개가 필요한 데이타만 여기에 관리하쎈)
/// </summary>
public class GameData : SingletonMonoBehaviour<GameData>
{
	#region QURY문 변수
	/// <summary>
	/// Table name to List&lt;Hashtable&gt;, one Hashtable per data row with header names as keys
	/// and cell strings as values.
	/// </summary>
	public Hashtable hashItemListData { get; private set; }

	/// <summary>
	/// Operator tokens must match a key exactly; anything else in operator position, such as "==",
	/// is not read as a comparison.
	/// </summary>
	private Dictionary<string, ENUM_OPERATORS> hashOperators = new Dictionary<string, ENUM_OPERATORS>();
	/// <summary>
	/// Keys are lower case and GetGameData lowers each word before the lookup, so keywords are
	/// case-insensitive, but ORDER BY must be written as the single word orderby.
	/// </summary>
	private Dictionary<string, ENUM_QUERY_KEYWORDS> hashQueryKeywords = new Dictionary<string, ENUM_QUERY_KEYWORDS>();

	public enum ENUM_QUERY_KEYWORDS
	{
		eSelect,		// SELECT 절 (칼럼이름)
		eFrom,			// FROM 절 (테이블 이름)
		eWhere,			// WHERE 절 (조건 절)
		eOrderBy,		// ORDER BY 절 (정렬 방식)
		eLimit,			// LIMIT 절 (리턴 레코드 번호)
	}

	public enum ENUM_OPERATORS
	{
		eEqual,			// Equal 연산자 (=)
		eNotEqual,		// Not Equal 연산자 (!=)
		eLess,			// Less Than 연산자 (<)
		eGreater,		//Greater Than  연산자(>)
		eLessThan,		// Less Than Equal 연산자(<=)
		eGreaterThan	//Greater Than Equal 연산자(>=)
	}
	#endregion

	protected override void Awake()
	{
		base.Awake();

		if(null == hashItemListData)
		{
			hashItemListData = new Hashtable();
		}

		hashOperators.Add("=", ENUM_OPERATORS.eEqual);
		hashOperators.Add("!=", ENUM_OPERATORS.eNotEqual);
		hashOperators.Add("<", ENUM_OPERATORS.eLess);
		hashOperators.Add(">", ENUM_OPERATORS.eGreater);
		hashOperators.Add("<=", ENUM_OPERATORS.eLessThan);
		hashOperators.Add(">=", ENUM_OPERATORS.eGreaterThan);

		hashQueryKeywords.Add("select", ENUM_QUERY_KEYWORDS.eSelect);
		hashQueryKeywords.Add("from", ENUM_QUERY_KEYWORDS.eFrom);
		hashQueryKeywords.Add("where", ENUM_QUERY_KEYWORDS.eWhere);
		hashQueryKeywords.Add("orderby", ENUM_QUERY_KEYWORDS.eOrderBy);
		hashQueryKeywords.Add("limit", ENUM_QUERY_KEYWORDS.eLimit);
	}

	/// <summary>
	/// 게임데이터 초기화 함수
	/// </summary>
	public void InitGamedata() 
	{
		// Each name is both the file name under Resources/GameDataText and the table name used
		// after FROM in a query.
		Read_GameData("message");
		Read_GameData("character");
		Read_GameData("hurdle");
	}

	/// <summary>
	/// 게임데이터를 읽어들이는 함수
	/// </summary>
	/// <param name="strTableName">테이블명</param>
	private void Read_GameData(string strTableName)
	{
		// A missing or empty file gives no rows, so the table is never stored and queries on it
		// return an empty list.
		List<List<string>> readData = Read_TextAsset("GameDataText/" + strTableName);
		if(readData.Count < 1)
		{
			// 데이터 테이블 이상
			return;
		}

		// The header row supplies the keys for every data row.
		List<string> rowName = readData[0];

		List<Hashtable> listData = new List<Hashtable>();

		bool isIndexKey = false;
		int keyIndex = 0;

		try
		{
			// A row with fewer cells than the header, or a repeated header name, throws inside the
			// loop; the empty catch ends reading there and keeps the rows added before it. Cells
			// past the header's width are ignored.
			for (int i = 1; i < readData.Count; ++i)
			{
				Hashtable hashData = new Hashtable();
				List<string> rowData = readData[i];

				if(isIndexKey)
				{
					for (int k = 0; k < rowName.Count; k++)
					{
						hashData.Add(keyIndex++, rowData[k]);
					}
				}
				else
				{
					for (int j = 0; j < rowName.Count; j++)
					{
						keyIndex = j;
						hashData.Add(rowName[j], rowData[j]);
					}
				}

				listData.Add(hashData);
				// Clearing the source row does not touch the Hashtable, which already holds the
				// cell strings.
				rowData.Clear();
			}
		}
		catch
		{
		}

		readData.Clear();

		// Reading the same table again replaces its earlier row list.
		if (!hashItemListData.ContainsKey(strTableName))
		{
			hashItemListData.Add(strTableName, listData);
		}
		else
		{
			hashItemListData[strTableName] = listData;
		}


	}

	/// <summary>
	/// TEXT 에셋을 로딩하는 함수
	/// </summary>
	/// <param name="strResName">텍스트 에셋의 경로를 포함한 이름</param>
	private List<List<string>> Read_TextAsset(string strResName)
	{
		TextAsset textAsset = Resources.Load(strResName, typeof(TextAsset)) as TextAsset;

		if (textAsset == null)
		{
			return new List<List<string>>();
		}

		string strContents = textAsset.ToString();

		List<List<string>> readData = new List<List<string>>();

		// Lines are split on '\r' and '\n', so CR, LF and CRLF line ends all read.
		string[] strTemps = strContents.Split('\r', '\n');
		for (int i = 0; i < strTemps.Length; ++i)
		{
			// 개행문자 제거
			string strTemp = strTemps[i].Replace("\n", string.Empty).Trim();
			// CRLF line ends leave empty pieces between '\r' and '\n'; those and blank lines are
			// skipped here.
			if (string.IsNullOrEmpty(strTemp))
			{
				continue;
			}

			string[] strRows = strTemp.Split(',');
			if (strRows.Length < 1)
			{
				continue;
			}

			List<string> rowData = new List<string>();

			for (int j = 0; j < strRows.Length; ++j)
			{
				string strRow = strRows[j].Replace("\n", string.Empty).Trim();
				// The line has already been split on commas, so a cell cannot hold a raw comma; an
				// '@' in the file stands for one and is restored here. Example: "a@b" is read as
				// "a,b".
				strRow = strRow.Replace("@", ",");
				rowData.Add(strRow);
			}

			if (rowData.Count < 1)
			{
				continue;
			}

			readData.Add(rowData);
		}

		return readData;
	}

	/// <summary>
	/// 게임데이터를 쿼리 형식으로 가져옴
	/// </summary>
	/// <param name="strQury">쿼리문</param>
	/// <returns></returns>
	public List<Hashtable> GetGameData(string strQury)
	{
		// This empty list is what every early exit returns, for an unknown table or when nothing
		// matches.
		List<Hashtable> gameData = new List<Hashtable>();

		if(hashItemListData == null)
		{
			return gameData;
		}

		// Words are split on single spaces, so operators and values must stand apart: "id = '3'"
		// is read as a condition, "id='3'" is not.
		string[] strQuries = strQury.Split(' ');

		string strTable = string.Empty;
		string strSelect = string.Empty;
		string strWhere = string.Empty;
		string strOrderBy = string.Empty;
		string strLimit = string.Empty;

		bool isSelect = false;
		bool isFrom = false;
		bool isWhere = false;
		bool isOrderBy = false;
		bool isLimit = false;

		for (int i = 0; i < strQuries.Length; i++)
		{
			try
			{
				// A word that is not a keyword makes the Dictionary lookup throw, and the catch
				// lets it fall through to join the current clause; a keyword only sets its flag
				// and skips to the next word.
				switch (hashQueryKeywords[strQuries[i].ToLower()])
				{
					case ENUM_QUERY_KEYWORDS.eSelect:
						isSelect = true;
						continue;

					case ENUM_QUERY_KEYWORDS.eFrom:
						isFrom = true;
						continue;

					case ENUM_QUERY_KEYWORDS.eWhere:
						isWhere = true;
						continue;

					case ENUM_QUERY_KEYWORDS.eOrderBy:
						isOrderBy = true;
						continue;

					case ENUM_QUERY_KEYWORDS.eLimit:
						isLimit = true;
						continue;

                    default:
                        break;
				}
			}
			catch (System.Exception)
			{
			}

			// Flags are never cleared and this chain checks the latest clause first, so clauses
			// must come in the order SELECT, FROM, WHERE, ORDERBY, LIMIT. Select and limit words
			// are joined with no separator, so "a," "b" becomes "a,b"; WHERE words are joined with
			// '/'.
			if (isLimit)
            {
				strLimit = string.Format("{0}{1}", strLimit, strQuries[i]);
			}
			else if(isOrderBy)
			{
				strOrderBy = string.Format("{0}{1}/", strOrderBy, strQuries[i]);
			}
			else if(isWhere)
			{
				strWhere = string.Format("{0}{1}/", strWhere, strQuries[i]);
			}
			else if(isFrom)
			{
				// If several words follow FROM, the last one is taken as the table.
				strTable = strQuries[i];
			}
			else if(isSelect)
			{
				strSelect = string.Format("{0}{1}", strSelect, strQuries[i]);
			}
		}

		// Hashtable returns null for a missing key, so an unknown table, or a query with no FROM,
		// ends here with an empty list.
		List<Hashtable> select = (hashItemListData[strTable] as List<Hashtable>);
		List<Hashtable> result = new List<Hashtable>();

		if(select == null)
		{
			return gameData;
		}

		if(string.IsNullOrEmpty(strWhere))
		{
			// With no WHERE, result is the stored row list itself, not a copy.
			result = select;
		}
		else
		{
			// Example: "where id = '3' AND hp > 10" gives the pieces id, =, 3, AND, hp, >, 10 and
			// a trailing empty piece; each condition is column, operator, value, with a connector
			// word in every fourth piece.
			string[] strWheres = strWhere.Split('/');
			for (int i = 0; i < strWheres.Length; i++)
			{
				strWheres[i] = strWheres[i].Replace("'", string.Empty).Trim();
			}

			// i points at each operator, with the column at i - 1 and the value at i + 1. For i =
			// 1 the first condition filters the whole table; for i = 5 the piece at 3 is checked
			// for AND.
			for (int i = 1; i < strWheres.Length; i += 4)
			{
				// After AND the condition narrows the rows matched so far. Any other connector
				// word instead appends the matching rows of the whole table to result.
				if(i - 2 > 0 && strWheres[i - 2].Equals("AND"))
				{
                    List<Hashtable> compareTable = new List<Hashtable>();

                    // = and != compare the cell text with the value as strings; the other
                    // operators parse both sides as float, so 10 > 9 holds here although "10"
                    // sorts before "9" as text.
                    switch (hashOperators[strWheres[i]])
                    {
                        case ENUM_OPERATORS.eEqual:

                            foreach (Hashtable data in result)
                            {
                                if ((data[strWheres[i - 1]] as string) == (strWheres[i + 1]))
                                {
                                    compareTable.Add(data);
                                }
                            }
                            break;

                        case ENUM_OPERATORS.eNotEqual:

                            foreach (Hashtable data in result)
                            {
                                if ((data[strWheres[i - 1]] as string) != (strWheres[i + 1]))
                                {
                                    compareTable.Add(data);
                                }
                            }
                            break;

                        case ENUM_OPERATORS.eLess:

                            foreach (Hashtable data in result)
                            {
                                if (float.Parse(data[strWheres[i - 1]] as string) < float.Parse(strWheres[i + 1]))
                                {
                                    compareTable.Add(data);
                                }
                            }
                            break;

                        case ENUM_OPERATORS.eGreater:

                            foreach (Hashtable data in result)
                            {
                                if (float.Parse(data[strWheres[i - 1]] as string) > float.Parse(strWheres[i + 1]))
                                {
                                    compareTable.Add(data);
                                }
                            }
                            break;

                        case ENUM_OPERATORS.eLessThan:

                            foreach (Hashtable data in result)
                            {
                                if (float.Parse(data[strWheres[i - 1]] as string) <= float.Parse(strWheres[i + 1]))
                                {
                                    compareTable.Add(data);
                                }
                            }
                            break;

                        case ENUM_OPERATORS.eGreaterThan:

                            foreach (Hashtable data in result)
                            {
                                if (float.Parse(data[strWheres[i - 1]] as string) >= float.Parse(strWheres[i + 1]))
                                {
                                    compareTable.Add(data);
                                }
                            }
                            break;
                    }

                    result = compareTable;
                }
				else
				{
                    switch (hashOperators[strWheres[i]])
                    {
                        case ENUM_OPERATORS.eEqual:

                            foreach (Hashtable data in select)
                            {
                                if ((data[strWheres[i - 1]] as string) == (strWheres[i + 1]))
                                {
                                    result.Add(data);
                                }
                            }
                            break;

                        case ENUM_OPERATORS.eNotEqual:

                            foreach (Hashtable data in select)
                            {
                                if ((data[strWheres[i - 1]] as string) != (strWheres[i + 1]))
                                {
                                    result.Add(data);
                                }
                            }
                            break;

                        case ENUM_OPERATORS.eLess:

                            foreach (Hashtable data in select)
                            {
                                if (float.Parse(data[strWheres[i - 1]] as string) < float.Parse(strWheres[i + 1]))
                                {
                                    result.Add(data);
                                }
                            }
                            break;

                        case ENUM_OPERATORS.eGreater:

                            foreach (Hashtable data in select)
                            {
                                if (float.Parse(data[strWheres[i - 1]] as string) > float.Parse(strWheres[i + 1]))
                                {
                                    result.Add(data);
                                }
                            }
                            break;

                        case ENUM_OPERATORS.eLessThan:

                            foreach (Hashtable data in select)
                            {
                                if (float.Parse(data[strWheres[i - 1]] as string) <= float.Parse(strWheres[i + 1]))
                                {
                                    result.Add(data);
                                }
                            }
                            break;

                        case ENUM_OPERATORS.eGreaterThan:

                            foreach (Hashtable data in select)
                            {
                                if (float.Parse(data[strWheres[i - 1]] as string) >= float.Parse(strWheres[i + 1]))
                                {
                                    result.Add(data);
                                }
                            }
                            break;
                    }
                }
			}
		}

		// Nothing matched, so the limit and column steps are skipped.
		if(result.Count < 1)
		{
			return gameData;
		}

		// LIMIT takes start,count with a zero-based start, and the end is capped at the row count.
		// Example: 3 rows and "limit 1, 5" give nStart 1 and nMax min(6, 3) = 3, so rows 1 and 2
		// are kept.
		if(!string.IsNullOrEmpty(strLimit))
        {
			List<Hashtable> limitData = new List<Hashtable>();

			string[] strLimits = strLimit.Split(',');

			int nStart = int.Parse(strLimits[0]);
			int nMax = System.Math.Min(nStart + int.Parse(strLimits[1]), result.Count);

			for (int i = nStart; i < nMax; i++)
            {
				limitData.Add(result[i]);
			}

			result = limitData;
		}

		// "select id, name" arrives here as "id,name". A first column of * returns the stored
		// Hashtables themselves, and with no WHERE or LIMIT the list returned is the stored one
		// too.
		string[] columns = strSelect.Split(',');
		if(columns[0].Equals("*"))
        {
			return result;
		}

		foreach (Hashtable data in result)
		{
			Hashtable temp = new Hashtable();

			foreach(string column in columns)
            {
				// Each projected row is a new Hashtable with only the named columns; a column the
				// row lacks is stored as null.
				temp.Add(column, data[column] as string);
            }

			gameData.Add(temp);
		}

		return gameData;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
