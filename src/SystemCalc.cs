/*
 * Static helpers for clamping, weighted random picks, sphere overlap, angle wrapping, frame-time
 * scaling, coin flips and string equality; none of them keeps state.
 */
using System;

using UnityEngine;

///<summary>
///画像、時間、数値に介入する能動的な計算はここにまとめます。
///</summary>
public class SystemCalc
{
	///<summary>
	///1	上限下限を制限する
	///	(返り値)
	///		制限された値
	///
	///</summary>
	///---------------------------------------
	public static int	CheckValueLimit(int _value, int _upper, int _lower)
	{

		// The upper bound is applied first and the lower second, so when lower exceeds upper the
		// lower wins: value 5, upper 3 and lower 4 return 4.
		if(_value > _upper)
		{
			_value = _upper;
		}

		if(_value < _lower)
		{
			_value = _lower;
		}

		return _value;
	}

	public static float	CheckValueLimit(float _value, float _upper, float _lower)
	{

		if(_value > _upper)
		{
			_value = _upper;
		}

		if(_value < _lower)
		{
			_value = _lower;
		}

		return _value;
	}

	///<summary>
	///2	複数の重みに対してランダムを行う(※Weightが大きい程、高確立)。
	///	(返り値)
	///	Index
	///</summary>
	///---------------------------------------
	public static int	GetRandomIndex(params int[]	_weight_table)
	{
		int	weight_sum = 0;
		
		for (int i = 0; i < _weight_table.Length; ++i)
		{
			weight_sum += _weight_table[i];
		}
		
		// Int Range excludes its maximum, so random runs from 1 to weight_sum. With weights {3,1},
		// values 1–3 give index 0, and 4 becomes 4−3=1, giving index 1.
		int	random = UnityEngine.Random.Range(1, (weight_sum + 1));
		
		// Stays −1 when no entry is reached, for example with an empty table.
		int	ret = -1;
		
		for (int i = 0; i < _weight_table.Length; ++i)
		{
		
			if ( _weight_table[i] >= random)
			{
				ret = i;
				break;
			}
		
			random -= _weight_table[i];
		}
		
		return	ret;
	}

	///<summary>
	///overload(float)
	///</summary>
	///---------------------------------------
	public static int	GetRandomIndex(params float[]	_weight_table)
	{
		// Records each weight's original position so the pick can be mapped back after sorting.
		int[] index_retreat = new int[_weight_table.Length];

		///初期化
		for(int v = 0; v < index_retreat.Length; ++v)
		{
			index_retreat[v] = v;
		}

		///Sort
		for(int i = 0; i < (_weight_table.Length-1); ++i){
		// Bubble sort into descending order, with index_retreat swapped in step; the passed array
		// itself is reordered.
		for(int j = (_weight_table.Length-1); j > i; --j){
			if( (_weight_table[j]) > (_weight_table[j-1])){
				var pool = _weight_table[j];
				var pool_index = index_retreat[j];

				//結果
				_weight_table[j] = _weight_table[j-1];
				index_retreat[j] = index_retreat[j-1];

				//変数
				_weight_table[j-1] = pool;
				index_retreat[j-1] = pool_index;
			}
		}
		}

		string log_str = string.Empty;
		for(int v = 0; v < _weight_table.Length; ++v)
		{
			log_str += _weight_table[v] + "   ," ;
		}

		Debug.Log(log_str);

		float	weight_sum = 0;
		
		for (int i = 0; i < _weight_table.Length; ++i)
		{
			weight_sum += _weight_table[i];
		}

		// Float Range includes both ends, so random can equal weight_sum and then still lands on
		// the last entry.
		float	random = UnityEngine.Random.Range(0.0f, weight_sum);
		
		int	ret = -1;
		
		for (int i = 0; i < _weight_table.Length; ++i)
		{
		
			if ( _weight_table[i] >= random)
			{
				ret = i;
				break;
			}
		
			random -= _weight_table[i];
		}
		
		// Maps the position in the sorted table back to the caller's original index.
		return	index_retreat[ret];
	}

	///<summary>
	///球体同士の判定(最も端と、端の距離が同じになるとき、ヒットと言える)
	///	<param name="_pos_1">Pos_1.</param>
	///	<param name="_pos_2">Pos_2.</param>
	///
	///	<param name="_rad_1">Rad_1.</param>
	///	<param name="_rad_2">Rad_2.</param>
	///</summary>
	///---------------------------------------
	public	static bool	IsHitCheckSphere(Vector3	_pos_1, Vector3	_pos_2, float	_rad_1, float	_rad_2)
	{

		// Compares the squared distance with the squared sum of the radii, which avoids a square
		// root; touching spheres count as a hit.
		if(
			(Mathf.Pow((_pos_2.x - _pos_1.x), 2) + Mathf.Pow((_pos_2.y - _pos_1.y), 2) + Mathf.Pow((_pos_2.z - _pos_1.z), 2))
			<=
			Mathf.Pow(_rad_1 + _rad_2, 2)
			)
		{
			return	true;
		}

		return	false;
	}

	///<summary>
	///回転。
	///_rotがマイナスの時、
	///</summary>
	///---------------------------------------
	public	static	int	FixRotateDeg(int	_rot)
	{
		int	rot = _rot;
			// Adds 360 until the value is non-negative, then wraps: −450 becomes 270 and 725
			// becomes 5.
			for(;rot < 0; rot += 360)
			{
				
			}
		
		rot %= 360;
		
		return	rot;
	}

	///<summary>
	///複数の世界で使われた時の時間を掛け算。
	///(返り値)
	///値
	///</summary>
	///---------------------------------------
	public static float	DeltaTime(float _value)
	{
		float	result;
		// Turns a per-second rate into this frame's amount.
		result = _value * Time.deltaTime;
		
		return	result;
	}

	///<summary>
	///ランダムなFlag。
	///弾発射する演出とかに使用する(左右発射のランダムなど)
	///	(遺物)public	static bool	IsFlag()
	///行動が確率で決まるわけではないので、正確な表現ではないので遺物に
	///</summary>
	///---------------------------------------
	public	static bool	IsRandFlg()
	{
		// Int Range gives 0 or 1, so true and false are equally likely.
		int	rand = UnityEngine.Random.Range(0, 2);
		
		bool	flg = ( rand == 0 ) ? ( true ) : (false);
		
		return	flg;
	}

	///<summary>
	///文字が一致しているのか
	///</summary>
	public	static bool	CheckMatch(	//--本質的には同じだがコード上は違う文字列を一致させる
	string	_str1,
	string	_str2
	)
	{
		// string.Compare uses the current culture rather than an ordinal comparison.
		if(string.Compare(_str1, _str2) == 0)
		{
			return	true;
		}
		
		return	false;
	}

	//Get <float>
	public	static float	GetRandom(float _lower, float _upper)
	{
		return	UnityEngine.Random.Range(_lower, _upper);
	}
}
