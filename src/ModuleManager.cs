/*
 * Keeps a column of _moduleCount modules stacked 40 units apart and recycles them as CheckModule
 * is told UP or DOWN. Each module is filled from a layout of 40 rows whose width grows with the
 * layout index. A layout holds pattern coins, hurdles from the hurdle table by distance, clouds on
 * spaced rows and sometimes one power-up, each keyed by cell. Layouts stay in _moduleItemList by
 * index, so a module moved back down is rebuilt from its stored layout, which keeps the _isEat
 * flags Eat sets. Init must run before CheckModule or Eat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct PATTERN_POS{
	public PATTERN_POS(int count){
		lineCount = count;
		pos = new CUSTOM_VECTOR2[lineCount];
	}
	public int lineCount;
	public CUSTOM_VECTOR2[] pos;
}

/// <summary>
/// A struct holding a reference, so every copy, including those read from _moduleItemList and
/// handed to CModule.Init, shares one dictionary keyed by cell id. The bool is unused and only lets
/// a constructor allocate it.
/// </summary>
public struct MODULE_ITEM{
	public MODULE_ITEM(bool value){
		_info = new Dictionary<int,ITEM_INFO>();
	}
	public Dictionary<int,ITEM_INFO> _info;
}

public class ModuleManager:SingletonMonoBehaviour<ModuleManager>{

	//モジュール間隔数値
	private const float _moduleInterval = 40f;
	//スタートのモジュール間隔数値
	private const float _startModuleInterval = 20f;
	//一番上のモジュールのインデックス
	private int _currentTopIndex = 0;
	//モジュールの初期位置
	private Vector3 _moduleLocalPosition;
	//モジュールの数
	public int _moduleCount;
	//モジュールのインデックス配列
	private int[] _moduleIndex;
	//情報を格納する用のスタック
	private Stack<int> _moduleInfoIndex = new Stack<int>();
	//1モジュールの縦の数
	private const int _verticalLine = 40;
	//宣言するだけのもの
	private Vector3 _position;
	//左右の位置制御用
	private const float _xPoses = 1.8f;
	/// <summary>
	/// _horizontalRandom holds column offsets from the centre, _horizontalIndexValue the matching
	/// 0-based column indexes, and _randomIndex the positions in those two lists still free on the
	/// current row.
	/// </summary>
	private List<short> _verticalRandom = new List<short>();
	private List<short> _horizontalRandom = new List<short>();
	private List<short> _horizontalIndexValue = new List<short>();
	private List<short> _randomIndex = new List<short>();
	private List<int> _deletIndex = new List<int>();
	//モジュールを生成するためのスクリプト
	private CModule[] _modules;
	//情報を記録しておくリスト
	private List<MODULE_ITEM> _moduleItemList = new List<MODULE_ITEM>();
	private List<HURDLE_INFO> _hurdleInfo = new List<HURDLE_INFO>();
	public List<Vector3> _hurdlePosition = new List<Vector3>();

	//横の乱数表は初期化するかどうか
	private bool _isHorizontalInit = false;
	//シーン切り替え直後はモジュールを部分的に切り替えているため、初期化がされているかどうかを格納
	public bool _isInit = false;

	//デバデバ用
	public int _level = 0;

	protected override void Awake(){
		base.Awake();
		List<System.Collections.Hashtable> hurdles = SingletonMonoBehaviour<GameData>.Instance.GetGameData("select * from hurdle");
		for(int i=0;i<hurdles.Count;i++){
			HURDLE_INFO info = new HURDLE_INFO();
			info._distance = System.Convert.ToSingle(hurdles[i]["distance"].ToString());
			info._count = System.Convert.ToInt32(hurdles[i]["count"].ToString());
			_hurdleInfo.Add(info);
		}
		_modules = new CModule[_moduleCount];
		for(int i=0;i<_moduleCount;i++){
			GameObject obj = new GameObject(string.Format("Module{0}",i));
			_modules[i] = obj.AddComponent<CModule>();
		}
	}

	private int GetWidthRandom(){
		// Half-width of a layout: layout 0 spans offsets -3..3, seven columns, and each later
		// layout adds a column on each side.
		return (_currentTopIndex+3);
	}

	//一度のアイテム配置数を取得
	private int GetHurdleOneline(){
		// The int Random.Range excludes its upper bound, and the cast truncates after Min. Layouts
		// 0 and 1 give a bound of 2 (2.5 truncated), so always 1; layouts 2 and 3 give 1 or 2;
		// layout 4 onward gives 1 to 3.
		return Random.Range(1,(int)Mathf.Min(((_currentTopIndex*_moduleInterval)/80f)+2f,4f));
	}

	//初期化
	public void Init(){
		//任務初期化
		_currentTopIndex	= 0;
		if(null == _moduleIndex){
			_moduleIndex		= new int[_moduleCount];
		}
		for(int i=0;i<_moduleItemList.Count;i++){
			_moduleItemList[i]._info.Clear();
		}
		_moduleItemList.Clear();
		_verticalRandom.Clear();
		_moduleInfoIndex.Clear();
		for(int i=0;i<_moduleCount;i++){
			//モジュールの高さを決める
			_moduleLocalPosition.y = _startModuleInterval+_moduleInterval*i;

			//ウィンドウの幅をランダムにする(ステージが進むにつれて広がる)
			int widthRandom = GetWidthRandom();
			int hurdleInterval = Random.Range(Mathf.Min(_level+widthRandom,30),Mathf.Min(_level+3+widthRandom,_verticalLine));
			// _currentTopIndex equals i here, so module i gets layout i, and the loop leaves
			// _currentTopIndex at _moduleCount. The second AddInfo argument sets clouds per cloud
			// row, the fourth, 4 to 9, their spacing.
			_modules[i].Init(_moduleLocalPosition,AddInfo((COIN_PATTERN)Random.Range(0,EnumExtention.ToInt(COIN_PATTERN.SIZE)),GetHurdleOneline(),hurdleInterval,Random.Range(4,10),widthRandom),true);
			_moduleIndex[i] = i;
			//現在のモジュールの数値を追加
			_currentTopIndex++;
		}
	}
	//chara接触時の		情報更新
	public void Eat(int vertical, int id){
		if(_isInit){
			return;
		}
		// vertical is the layout index, id the cell key; the entry is copied out, flagged and
		// written back into the shared dictionary. An id missing from the dictionary throws
		// KeyNotFoundException.
		ITEM_INFO info = _moduleItemList[vertical]._info[id];
		info._isEat = true;
		_moduleItemList[vertical]._info[id] = info ;
	}

	//モジュールのチェック
	public void CheckModule(DIRECTION direction){
		switch(direction){
		case DIRECTION.UP:
			// _moduleIndex lists modules from bottom to top. Rotating every entry up moves the
			// bottom module to the top: with 4 modules [0,1,2,3] becomes [1,2,3,0], so module 0 is
			// placed 40 above module 3.
			for(int i=0;i<_moduleCount;i++){
				if((++_moduleIndex[i]) >= _moduleCount){
					_moduleIndex[i] = 0;
				}
			}
			_moduleLocalPosition = _modules[_moduleIndex[_moduleCount-2]]._transform.localPosition;
			_moduleLocalPosition.y = _moduleLocalPosition.y+_moduleInterval;
			//ウィンドウの幅をランダムにする(ステージが進むにつれて広がる)
			int widthRandom = GetWidthRandom();
			int hurdleInterval = Random.Range(Mathf.Min(_level+widthRandom,30),Mathf.Min(_level+3+widthRandom,_verticalLine));
			_modules[_moduleIndex[_moduleCount-1]].Init(_moduleLocalPosition,AddInfo((COIN_PATTERN)Random.Range(0,EnumExtention.ToInt(COIN_PATTERN.SIZE)),GetHurdleOneline(),hurdleInterval,Random.Range(4,10),widthRandom),true);
			//情報追加用スタックに積む
			_moduleInfoIndex.Push(_moduleInfoIndex.Count);
			_currentTopIndex++;
			break;
		case DIRECTION.DOWN:
			if(_currentTopIndex == _moduleCount){
				return;
			}
			for(int i=0;i<_moduleCount;i++){
				if((--_moduleIndex[i]) < 0){
					_moduleIndex[i] = _moduleCount-1;
				}
			}
			// The reverse rotation puts the top module at the bottom, 40 below the new second
			// module, and rebuilds it from the popped layout. Nothing happens at the starting
			// arrangement, since no layout lies below it.
			_moduleLocalPosition = _modules[_moduleIndex[1]]._transform.localPosition;
			_moduleLocalPosition.y = _moduleLocalPosition.y-_moduleInterval;
			_modules[_moduleIndex[0]].Init(_moduleLocalPosition,_moduleItemList[_moduleInfoIndex.Pop()],false);
			_currentTopIndex--;
			break;

		}
	}

	/// <summary>
	/// Visits the 40 rows in random order. A row divisible by coinInterval gets oneLineCoin coins,
	/// and one divisible by hurdleInterval gets oneLineHurdle hurdles, each in its own random
	/// column. Row 0 qualifies whenever an interval is positive.
	/// </summary>
	public MODULE_ITEM AddInfo(int oneLineCoin,int coinInterval,int oneLineHurdle,int hurdleInterval,int widthRandom,bool isRandomeOneLine = false){

		for(short i=0;i<_verticalLine;i++){
			_verticalRandom.Add(i);
		}
		int rand1 = 0;
		int rand2 = 0;
		short minHorizontal = (short)(-widthRandom);
		short maxHorizontal = (short)(widthRandom+1);
		int horizontalLine = (widthRandom*2)+1;
		int vertical = 0;

		//何箇所埋め込むかをランダムに
		if(isRandomeOneLine){
			oneLineCoin = Random.Range(1,oneLineCoin+1);
		}
		oneLineCoin = Mathf.Min(oneLineCoin,horizontalLine);

		MODULE_ITEM info = new MODULE_ITEM(true);
		while(_verticalRandom.Count > 0){
			rand1 = Random.Range(0,_verticalRandom.Count);
			// Cleared per row so the first InitHorizontalRandom call rebuilds the tables. The
			// hurdle call on the same row then returns early and draws only from columns the coins
			// left free.
			_isHorizontalInit = false;
			//コインの埋め込み処理
			if(coinInterval > 0 && _verticalRandom[rand1]%coinInterval == 0){
				//初期の横ランダム制御表を作る
				InitHorizontalRandom(minHorizontal,maxHorizontal);

				//1個の時は1回だけ
				for(int i=0;i<oneLineCoin;i++){
					//ランダムの横を取得
					rand2 = Random.Range(0,_horizontalRandom.Count);
					ITEM_INFO itemInfo = new ITEM_INFO();
					vertical = _verticalRandom[rand1];
					itemInfo._y = vertical;
					itemInfo._x = (_xPoses*_horizontalRandom[rand2]);
					itemInfo._kind = ITEM_KIND.COIN;
					itemInfo._isEat = false;
					itemInfo._verticalIndex = _currentTopIndex;
					// Cell key is row times width plus column index: row 5, column 2 of 7 gives
					// 37, unique within a layout.
					itemInfo._id = (vertical*horizontalLine)+_horizontalIndexValue[rand2];
					info._info.Add(itemInfo._id,itemInfo);
					//横ランダム制御表から、挿入データを削除
					_horizontalRandom.RemoveAt(rand2);
					_horizontalIndexValue.RemoveAt(rand2);
				}
			}

			//障害物だよ～
			if(hurdleInterval > 0 && _verticalRandom[rand1]%hurdleInterval == 0){
				//初期の横ランダム制御表を作る
				InitHorizontalRandom(minHorizontal,maxHorizontal);
				//1個の時は1回だけ
				for(int i=0;i<oneLineHurdle;i++){
					//ランダムの横を取得
					rand2 = Random.Range(0,_horizontalRandom.Count);
					ITEM_INFO itemInfo = new ITEM_INFO();
					vertical = _verticalRandom[rand1];
					itemInfo._y = vertical;
					itemInfo._x = (_xPoses*_horizontalRandom[rand2]);
					itemInfo._kind = ITEM_KIND.HUDLE;
					itemInfo._isEat = false;
					itemInfo._verticalIndex = _currentTopIndex;
					itemInfo._id = (vertical*horizontalLine)+_horizontalIndexValue[rand2];
					info._info.Add(itemInfo._id,itemInfo);
					//横ランダム制御表から、挿入データを削除
					_horizontalRandom.RemoveAt(rand2);
					_horizontalIndexValue.RemoveAt(rand2);
				}

			}
			//実行した値は削除
			_verticalRandom.RemoveAt(rand1);
		}

		_moduleItemList.Add(info);
		return info;
	}

	//アイテムの埋め込み
	public MODULE_ITEM AddInfo(COIN_PATTERN pattern,int oneLineHurdle,int hurdleInterval,int cloudInterval,int widthRandom){
		int vertical = 0;		//縦
		int rand1 = 0;
		int rand2 = 0;
		short minHorizontal = (short)(-widthRandom);
		short maxHorizontal = (short)(widthRandom+1);
		int horizontalLine = (widthRandom*2)+1;

		MODULE_ITEM info = new MODULE_ITEM(true);
		PATTERN_POS[] pos = GetPattern(pattern,horizontalLine);
		bool isItem = false;
		bool useItem = Random.Range(0,1000) < 300;
		// Table distances are absolute rows: layout 2 takes distances 80 to 119 and places each on
		// row distance%40.
		HURDLE_INFO[] hurdleInfo = GetHurdleInfo(_currentTopIndex*_verticalLine,(_currentTopIndex+1)*_verticalLine);
		//指定した障害物があれば
		if(null != hurdleInfo){
			for(int i=0;i<hurdleInfo.Length;i++){
				_isHorizontalInit = false;
				//初期の横ランダム制御表を作る
				InitHorizontalRandom(minHorizontal,maxHorizontal);
				//1個の時は1回だけ
				for(int j=0;j<hurdleInfo[i]._count;j++){
					//ランダムの横を取得
					rand2 = Random.Range(0,_randomIndex.Count);
					ITEM_INFO itemInfo = new ITEM_INFO();
					itemInfo._y = (int)hurdleInfo[i]._distance%_verticalLine;
					itemInfo._x = (_xPoses*_horizontalRandom[_randomIndex[rand2]]);
					itemInfo._kind = ITEM_KIND.HUDLE;
					itemInfo._isEat = false;
					itemInfo._verticalIndex = _currentTopIndex;
					itemInfo._id = ((int)itemInfo._y*horizontalLine)+_horizontalIndexValue[_randomIndex[rand2]];
					info._info.Add(itemInfo._id,itemInfo);
					//横ランダム制御表から、挿入データを削除
					_randomIndex.RemoveAt(rand2);
				}
			}

		}



		//指定されたパターンの通りに埋め込む
		for(;vertical<_verticalLine;vertical++){
			_isHorizontalInit = false;
			InitHorizontalRandom(minHorizontal,maxHorizontal);
			//パターン
			_deletIndex.Clear();
			for(int i=pos[vertical].lineCount-1;i>=0;i--){
				rand1 = pos[vertical].pos[i].x;
				ITEM_INFO itemInfo = new ITEM_INFO();
				itemInfo._id = (vertical*horizontalLine)+_horizontalIndexValue[_randomIndex[rand1]];
				// The tables were rebuilt for this row, so _randomIndex[x] equals x. A hurdle
				// already on the cell wins, and that column stays free for clouds.
				if(info._info.ContainsKey(itemInfo._id)){
					continue;
				}
				_deletIndex.Add(rand1);
				itemInfo._y = pos[vertical].pos[i].y;
				itemInfo._x = (_xPoses*_horizontalRandom[_randomIndex[rand1]]);
				itemInfo._kind = ITEM_KIND.COIN;
				itemInfo._isEat = false;
				itemInfo._verticalIndex = _currentTopIndex;
				info._info.Add(itemInfo._id,itemInfo);
			}
			// The ascending sort lets removal run from the highest position, so earlier removals
			// shift nothing. Unsorted [5,1], removed from the end, would delete position 1 first,
			// and position 5 would then hold column 6.
			_deletIndex.Sort(new CCompareIndex());
			//障害物を1回に表示させる数を調整
			for(int i=_deletIndex.Count-1;i>=0;i--){
				_randomIndex.RemoveAt(_deletIndex[i]);
			}

			//雲の処理
			if(_randomIndex.Count > 0 && cloudInterval > 0 && vertical%cloudInterval==1){
				InitHorizontalRandom(minHorizontal,maxHorizontal);
				for(int i=0;i<oneLineHurdle;i++){
					//ランダムの横を取得
					rand1 = Random.Range(0,_randomIndex.Count);
					ITEM_INFO itemInfo = new ITEM_INFO();
					itemInfo._y = vertical;
					itemInfo._id = (vertical*horizontalLine)+_horizontalIndexValue[_randomIndex[rand1]];
					if(info._info.ContainsKey(itemInfo._id)){
						continue;
					}
					itemInfo._x = (_xPoses*_horizontalRandom[_randomIndex[rand1]]);
					itemInfo._kind = (Random.Range(0,2)==0?ITEM_KIND.CLOUD:ITEM_KIND.CLOUD2);
					itemInfo._isEat = false;
					itemInfo._verticalIndex = _currentTopIndex;
					info._info.Add(itemInfo._id,itemInfo);
					//横ランダム制御表から、挿入データを削除
					_randomIndex.RemoveAt(rand1);
				}
			}

			//アイテム系
			if(useItem && !isItem && _randomIndex.Count > 0){
				InitHorizontalRandom(minHorizontal,maxHorizontal);
				isItem = true;
				for(int i=0;i<1;i++){
					//ランダムの横を取得
					rand1 = Random.Range(0,_randomIndex.Count);
					ITEM_INFO itemInfo = new ITEM_INFO();
					itemInfo._y = vertical;
					itemInfo._id = (vertical*horizontalLine)+_horizontalIndexValue[_randomIndex[rand1]];
					if(info._info.ContainsKey(itemInfo._id)){
						continue;
					}
					itemInfo._x = (_xPoses*_horizontalRandom[_randomIndex[rand1]]);
					itemInfo._kind = GetItem();
					itemInfo._isEat = false;
					itemInfo._verticalIndex = _currentTopIndex;
					info._info.Add(itemInfo._id,itemInfo);
					//横ランダム制御表から、挿入データを削除
					_randomIndex.RemoveAt(rand1);
				}
			}
		}
		// A layout left above the top by moving down is replaced, so the list index stays the
		// layout's _verticalIndex.
		_moduleItemList.RemoveRange(_currentTopIndex,_moduleItemList.Count-_currentTopIndex);
		_moduleItemList.Add(info);
		return info;
	}

	private ITEM_KIND GetItem(){
		return (Random.Range(0,2)==0?ITEM_KIND.MAGNETIC:ITEM_KIND.SHIELD);
	}

	/// <summary>
	/// Returns the hurdle rows with distance in [start, end), or null when there are none.
	/// </summary>
	private HURDLE_INFO[] GetHurdleInfo(float start,float end){
		_returnValue.Clear();
		for(int i=0;i<_hurdleInfo.Count;i++){
			float v = _hurdleInfo[i]._distance;
			if(v >= start && v < end){
				_returnValue.Add(_hurdleInfo[i]);
			}
		}
		if(_returnValue.Count > 0){
			return _returnValue.ToArray();
		}
		return null;
	}

	//横ランダム表の生成
	private void InitHorizontalRandom(short start,short end){
		if(_isHorizontalInit){
			return;
		}
		//初期化
		_randomIndex.Clear();
		_horizontalRandom.Clear();
		_horizontalIndexValue.Clear();
		short index = 0;
		//表を作る
		for(short i=start;i<end;i++){
			_horizontalRandom.Add(i);
			_randomIndex.Add(index);
			_horizontalIndexValue.Add(index++);
		}
		//表を作る必要ないよ
		_isHorizontalInit = true;
	}

	private List<HURDLE_INFO> _returnValue = new List<HURDLE_INFO>();

	public void ResetModules(){
		//任務初期化
		Init();
	}



	//-----------------------------
	//モジュールパターン出生地
	//-----------------------------
	private PATTERN_POS[] GetPattern(COIN_PATTERN pattern,int width){
		PATTERN_POS[] pos = new PATTERN_POS[_verticalLine];

		switch(pattern){
		case COIN_PATTERN.RIGHT_LEFT:
			// widthValue is always even, so the sweep spans 2·width-1 rows. With 7 columns, rows
			// 13 to 25 run from column 6 down to 0 at row 19 and back to 6, and every other row
			// uses 6.
			width = Mathf.Min(width,20);
			int widthValue = width*2;
			int startVertical = (20-(widthValue/2));
			int endVertical = (widthValue%2==1)?(startVertical+widthValue):((startVertical+widthValue)-1);
			int horizontal = width -1;
			int addCount = 0;
			bool isReverse = false;
			for(int i=0;i<_verticalLine;i++){
				pos[i] = new PATTERN_POS(1);
				if(i >= startVertical && i < endVertical){
					if(!isReverse){
						pos[i].pos[0] = new CUSTOM_VECTOR2(horizontal--,i);
					}else{
						pos[i].pos[0] = new CUSTOM_VECTOR2(horizontal++,i);
					}
					if((horizontal <= 0) && (addCount<1)){
						horizontal = 0;
						addCount++;
					}else if(addCount == 1){
						isReverse = true;
						horizontal = 1;
						addCount++;
					}
				}else{
					pos[i].pos[0] = new CUSTOM_VECTOR2(width-1,i);
				}
			}
			break;
		case COIN_PATTERN.LEFT_RIGHT:
			// With 7 columns, rows 13 to 26 run 0 up to 6, hold 6 on rows 19 and 20, then return
			// to 0; other rows use column 0.
			width = Mathf.Min(width,20);
			int widthValue2 = width*2;
			int startVertical2 = (20-(widthValue2/2));
			int endVertical2 = startVertical2+widthValue2;
			int horizontal2 = 0;
			int addCount2 = 0;
			bool isReverse2 = false;
			for(int i=0;i<_verticalLine;i++){
				pos[i] = new PATTERN_POS(1);
				if(i >= startVertical2 && i < endVertical2){
					if(!isReverse2){
						pos[i].pos[0] = new CUSTOM_VECTOR2(horizontal2++,i);
					}else{
						pos[i].pos[0] = new CUSTOM_VECTOR2(horizontal2--,i);
					}
					if((horizontal2 >= width) && (addCount2<1)){
						horizontal2 = width-1;
						addCount2++;
					}else if(addCount2 == 1){
						isReverse2 = true;
						horizontal2 = width-2;
						addCount2++;
					}
				}else{
					pos[i].pos[0] = new CUSTOM_VECTOR2(0,i);
				}
			}
			break;
		case COIN_PATTERN.LEFT_RIGHT_ZIGZAG:
			// Bounces between the edges without repeating them: with 7 columns 0..6, 5..0, 1 and
			// on.
			int horizontalZigZag = 0;
			bool isReverseZigZag = false;
			for(int i=0;i<_verticalLine;i++){
				pos[i] = new PATTERN_POS(1);
				if(!isReverseZigZag){
					pos[i].pos[0] = new CUSTOM_VECTOR2(horizontalZigZag++,i);
				}else{
					pos[i].pos[0] = new CUSTOM_VECTOR2(horizontalZigZag--,i);
				}
				//変更位置
				if(horizontalZigZag >= width){
					horizontalZigZag = width-2;
					isReverseZigZag = true;
				}
				//変更位置
				if(horizontalZigZag < 0){
					horizontalZigZag = 1;
					isReverseZigZag = false;
				}
			}

			break;
		case COIN_PATTERN.RIGHT_LEFT_ZIGZAG:
			int horizontalZigZag2 = width-1;
			bool isReverseZigZag2 = false;
			for(int i=0;i<_verticalLine;i++){
				pos[i] = new PATTERN_POS(1);
				if(!isReverseZigZag2){
					pos[i].pos[0] = new CUSTOM_VECTOR2(horizontalZigZag2--,i);
				}else{
					pos[i].pos[0] = new CUSTOM_VECTOR2(horizontalZigZag2++,i);
				}
				//変更位置
				if(horizontalZigZag2 >= width){
					horizontalZigZag2 = width-2;
					isReverseZigZag2 = false;
				}
				//変更位置
				if(horizontalZigZag2 < 0){
					horizontalZigZag2 = 1;
					isReverseZigZag2 = true;
				}
			}

			break;
		case COIN_PATTERN.ZIGZAG:
			// With 7 columns, even rows get columns 0,2,4,6 and odd rows 1,3,5.
			int widthEven = Mathf.CeilToInt(width/2f);
			int widthOdd = widthEven-1;
			bool isEvenLane = true;
			int count = 0;
			for(int i=0;i<_verticalLine;i++){
				if(isEvenLane){
					count = 0;
					pos[i] = new PATTERN_POS(widthEven);
				}else{
					count = 1;
					pos[i] = new PATTERN_POS(widthOdd);
				}
				for(int j=0;j<pos[i].lineCount;j++){
					pos[i].pos[j] = new CUSTOM_VECTOR2(count,i);
					count += 2;
				}
				isEvenLane = !isEvenLane;
			}
			break;
		case COIN_PATTERN.X:
			// Two columns meet and cross: with 7 columns, rows 0..6 give
			// (0,6),(1,5),(2,4),(3),(4,2),(5,1),(6,0), then the sequence runs back. After the
			// crossing the left entry is the larger one, which AddInfo's sort handles.
			int widthFromLeft = 0;
			int widthFromRight = width-1;
			bool isReverseX = false;
			for(int i=0;i<_verticalLine;i++){
				if(widthFromLeft == widthFromRight){
					pos[i] = new PATTERN_POS(1);
					pos[i].pos[0] = new CUSTOM_VECTOR2(widthFromLeft,i);
				}else{
					pos[i] = new PATTERN_POS(2);
					pos[i].pos[0] = new CUSTOM_VECTOR2(widthFromLeft,i);
					pos[i].pos[1] = new CUSTOM_VECTOR2(widthFromRight,i);
				}

				if(!isReverseX){
					widthFromLeft++;
					widthFromRight--;
					if(widthFromLeft > width-1){
						widthFromLeft = width-2;
						widthFromRight = 1;
						isReverseX = true;
					}
				}else{
					widthFromLeft--;
					widthFromRight++;
					if(widthFromLeft < 0){
						widthFromLeft = 1;
						widthFromRight = width-2;
						isReverseX = false;
					}
				}
			}
			break;
		}
		return pos;
	}

	public void ClearWarningObjs(){
		for(int i=0;i<_moduleCount;i++){
			_modules[i].ClearWarningObjs();
		}
	}

	protected override void OnDestroy(){
		base.OnDestroy();
	}
}

public class CCompareIndex:IComparer<int>{

	public int Compare(int a,int b){
		if(a > b){
			return 1;
		}else if(a < b){
			return -1;
		}
		return 0;
	}
}
