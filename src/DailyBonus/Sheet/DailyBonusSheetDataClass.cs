/*
 * Builds a fixed table of 30 rows in Start, and GetSheetDataFunc hands it out whole. Each row
 * holds seven strings, each of the form "ink" plus a digit or "illust_" plus a number. Every row
 * ends with an illust_ entry. Across the table, in reading order, the illust_ numbers rise by one
 * from 10002 in row 0 to 10048 in row 29. No other code here reads or changes the table.
 */
using UnityEngine;

// 内容:	シートデータのクラスの情報を取得するスクリプト
namespace DailyBonus.Sheet
{
public class DailyBonusSheetDataClass : MonoBehaviour
{
    // シートデータの配列を格納
    string[][] _sheetDataArr;

    /// <summary>
    /// The table exists only after this Start runs. Before that, GetSheetDataFunc returns null, so
    /// a caller in another object's Awake, or in a Start that Unity happens to run first, gets
    /// nothing.
    /// </summary>
    void Start()
    {
		// 配列の要素数を30に設定
		_sheetDataArr = new string[30][];

		// ----------------------------------------
		// スプレッドシート　デイリーボーナス
		_sheetDataArr[0]	= new string[] { "ink5", "illust_10002" , "ink2" , "ink1" , "ink1" , "ink2" , "illust_10003"  };
		// Indexing is [row][column], with rows 0 to 29 and columns 0 to 6 in every row; for
		// example, [3][6] here and below is "illust_10011". An index past those ranges throws
		// IndexOutOfRangeException.
		_sheetDataArr[1]	= new string[] { "ink2", "ink1" , "illust_10004" , "ink1" , "illust_10005" , "ink2" , "illust_10006" };
		_sheetDataArr[2]	= new string[] { "ink3", "ink1" , "illust_10007" , "ink1" , "ink2" , "ink1" , "illust_10008" };
		_sheetDataArr[3]	= new string[] { "ink2", "ink1" , "illust_10009" , "ink1" , "ink1" , "illust_10010" , "illust_10011"  };
		_sheetDataArr[4]	= new string[] { "ink3", "ink1" , "ink2" , "illust_10012" , "ink1" , "ink1" , "illust_10013"  };
		_sheetDataArr[5]	= new string[] { "ink1", "illust_10014" , "ink1" , "illust_10015" , "ink2" , "ink1" , "illust_10016"  };
		_sheetDataArr[6]	= new string[] { "ink2", "ink1" , "illust_10017" , "ink1" , "ink2" , "ink1" , "illust_10018"  };
		_sheetDataArr[7]	= new string[] { "ink1", "ink1" , "illust_10019" , "ink1" , "illust_10020" , "ink1" , "illust_10021"  };
		_sheetDataArr[8]	= new string[] { "ink1", "ink2" , "ink1" , "illust_10022" , "ink2" , "ink1" , "illust_10023"  };
		_sheetDataArr[9]	= new string[] { "ink1", "illust_10024" , "ink1" , "illust_10025" , "ink2" , "ink1" , "illust_10026"  };
		// From this row on, column 3 is often "ink5" rather than an illust_ entry, so readers
		// cannot assume a fixed column type apart from column 6.
		_sheetDataArr[10]	= new string[] { "ink2", "ink1" , "ink2" , "ink5" , "ink1" , "ink1" , "illust_10027"  };
		_sheetDataArr[11]	= new string[] { "ink1", "ink2" , "ink1" , "illust_10028" , "ink2" , "ink2" , "illust_10029"  };
		_sheetDataArr[12]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink2" , "ink2" , "illust_10030"  };
		_sheetDataArr[13]	= new string[] { "ink1", "ink2" , "ink1" , "illust_10031" , "ink2" , "ink2" , "illust_10032"  };
		_sheetDataArr[14]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink2" , "ink2" , "illust_10033"  };
		// Rows 14 through 19 differ only in their last entry.
		_sheetDataArr[15]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink2" , "ink2" , "illust_10034"  };
		_sheetDataArr[16]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink2" , "ink2" , "illust_10035"  };
		_sheetDataArr[17]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink2" , "ink2" , "illust_10036"  };
		_sheetDataArr[18]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink2" , "ink2" , "illust_10037"  };
		_sheetDataArr[19]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink2" , "ink2" , "illust_10038"  };
		_sheetDataArr[20]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink1" , "ink3" , "illust_10039"  };
		_sheetDataArr[21]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink3" , "ink1" , "illust_10040"  };
		_sheetDataArr[22]	= new string[] { "ink1", "ink3" , "ink1" , "ink5" , "ink1" , "ink2" , "illust_10041"  };
		_sheetDataArr[23]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink3" , "ink1" , "illust_10042"  };
		_sheetDataArr[24]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink2" , "ink2" , "illust_10043"  };
		_sheetDataArr[25]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink2" , "ink2" , "illust_10044"  };
		_sheetDataArr[26]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink1" , "ink3" , "illust_10045"  };
		_sheetDataArr[27]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink3" , "ink1" , "illust_10046"  };
		_sheetDataArr[28]	= new string[] { "ink1", "ink3" , "ink1" , "ink5" , "ink1" , "ink2" , "illust_10047"  };
		_sheetDataArr[29]	= new string[] { "ink1", "ink2" , "ink1" , "ink5" , "ink3" , "ink1" , "illust_10048"  };
		// ----------------------------------------
	}

	// シートデータの配列を返す関数
	public string[][] GetSheetDataFunc()
	{
		// This returns the array itself rather than a copy, so any change a caller makes to a row
		// is seen by every later caller.
		return _sheetDataArr;
	}
}
}
