/*
 * Lazily created singleton holding DOTween-based timers plus small random, angle, store and
 * language helpers. Each DoBeforeTime overload builds a paused sequence with a first delay and a
 * callback at duration, then records it in TweenerList under a tag. When the sequence completes,
 * its OnComplete removes the entry through KillDoBeforeTime. Callers can stop timers early by tag
 * or all at once. getSysLanguage supplies the language code GameDataManager stores.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using SA.Common.Pattern;
using System;


public class MUtilsox {
	public delegate void CustomFunction_DBT(int count,int max);
	public static string DefTag = "DefTag";
	/// <summary>
	/// Source of generated tags when a caller passes DefTag, giving "1", "2", "3" and so on.
	/// </summary>
	double DefTagIndex = 0;
	struct SeqEnum{
		public static readonly SeqEnum Empty;
		public string tag ;
		public Sequence seq ;
	}
	List<SeqEnum> TweenerList;
	private static MUtilsox _instance;
	public static MUtilsox Instance {
		get{ if(_instance == null){
				_instance = new MUtilsox();
				_instance.TweenerList = new List<SeqEnum>();
			}return _instance;}
	}
	/// <summary>
	/// 延迟处理
	/// </summary>
	/// <param name="tag">延迟处理的tag，通过tag停止处理，若有重复tag，会导致上一个无法停止</param>
	/// <param name="duration">延迟时间</param>
	/// <param name="func">执行方法</param>
	/// <param name="isRepat">循环</param>
	/// <param name="isNow">是否立即执行</param>
	/// <returns>返回已设置的tag</returns>
	public string DoBeforeTime(string tag,float duration,CustomFunction_DBT func,bool isRepat=false,bool isNow=false ,float firstDelay = 0f,bool isfix = false)
	{
		if (tag == DefTag) {
			DefTagIndex ++;
			tag = DefTagIndex.ToString ();
		}
		int count = 0;
		int max = isRepat?-1:1; //-1为永远循环

		// isNow runs the callback once right away with count 1, so the sequence's first callback
		// reports count 2.
		if(isNow){
			count ++;
			func(count,max);
		}
		Sequence seq = DOTween.Sequence();
		seq.Pause();
		seq.SetDelay(firstDelay);
		seq.InsertCallback(duration, () => {
			count ++;
			func(count,max);
		});
		seq.OnComplete(()=>{
			KillDoBeforeTime(tag);
		});
		// A repeating timer loops forever and is not auto-killed, so it stays in TweenerList until
		// killed by tag or by KillAllDoBeforeTime.
		seq.SetLoops(isRepat?-1:0);
		seq.SetAutoKill(!isRepat);
		seq.SetUpdate(isfix); //不受TimeScale影响
		seq.Play();
		SeqEnum s;
		s = new SeqEnum();
		s.tag = tag;
		s.seq = seq;
		TweenerList.Add (s);
		return tag;
	}
	/*
	 * 和上面一样，但是可以设定循环的次数
	 */
	public string DoBeforeTime(string tag,float duration,CustomFunction_DBT func,int isRepat,bool isNow=false ,float firstDelay = 0f,bool isfix = false)
	{
		if (tag == DefTag) {
			DefTagIndex ++;
			tag = DefTagIndex.ToString ();
		}
		int count = 0;
		int max = isRepat;

		if(isNow){
			count ++;
			func(count,max);
		}
		Sequence seq = DOTween.Sequence();
		seq.Pause();
		seq.SetDelay(firstDelay);
		seq.InsertCallback(duration, () => {
			count ++;
			func(count,max);
		});
		seq.OnComplete(()=>{
			KillDoBeforeTime(tag);
		});
		// The immediate call is taken off the loop count. For example, isRepat 3 with isNow true
		// loops twice, and func sees counts 1, 2, 3 against max 3.
		seq.SetLoops(max - ((isNow)?1:0));
		seq.SetAutoKill(true);
		seq.SetUpdate(isfix);
		seq.Play();
		SeqEnum s;
		s = new SeqEnum();
		s.tag = tag;
		s.seq = seq;
		TweenerList.Add (s);
		return tag;
	}

	/// <summary>
	/// Kills the do before.
	/// </summary>
	/// <param name="tag"></param>
	public void KillDoBeforeTime(string tag)
	{
		for (int i = 0; i < TweenerList.Count; i++)
		{
			if (TweenerList [i].tag == tag) {
				// Kill(false) stops the sequence without completing it, so its OnComplete does not
				// call back into this method.
				TweenerList[i].seq.Kill(false);
				TweenerList [i] = SeqEnum.Empty;
				TweenerList.RemoveAt (i);

				break;
			}
		}


	}
	public void KillAllDoBeforeTime()
	{
		for (int i = 0; i < TweenerList.Count; i++) {
			TweenerList [i].seq.Kill (false);
			TweenerList [i] = SeqEnum.Empty;
		}
		TweenerList.Clear ();
	}
	/// <summary>
	/// Gets the random string time.
	/// </summary>
	/// <returns>The random string time.</returns>

	public string getRandStringByTime(){
		string time = Time.realtimeSinceStartup.ToString ();
		Debug.Log (time);
		for (int i = 0; i < time.Length; i++) {

		}
		return time;
	}
	/// <summary>
	/// Gets the random int list.
	/// </summary>
	/// <returns>The random int list.</returns>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	/// <param name="count">Count.</param>
	/// <param name="isDec">If set to <c>true</c> is dec.</param>
	public List<int> getRandomIntList(int min,int max,int count,bool isDec = false){
		List<int> temp = new List<int>();
		List<int> temp1 = new List<int> ();
		int distance = Mathf.Abs (max - min);
		int i;
		// The range is inclusive. For example, min 1 and max 3 hold 3 values, so a count of 4
		// returns null.
		if (distance + 1 < count) {
			return null;
		}
		for (i = 0; i <= distance; i++) {
			temp.Add (min+i);
		}
		for (i = 0; i < count; i++) {

			// Each pick is removed from the pool, so no value is returned twice.
			int index = UnityEngine.Random.Range (0, temp.Count);
			temp1.Add (temp [index]);
			temp.RemoveAt (index);

		}
		// isDec true sorts ascending; false only reverses the draw order, which leaves the list
		// unsorted.
		if (isDec) {
			temp1.Sort();
		}
		if (!isDec) {
			temp1.Reverse ();
		}

		return temp1;
	}
	/// <summary>
	/// Gets the degree2 d.
	/// </summary>
	/// <returns>The degree2 d.</returns>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	public 	float GetDegree2D(Vector2 p1,Vector2 p2){

		float xDis = p2.x - p1.x;
		float yDis = p2.y - p1.y;
		// Gives the angle of the direction from p1 to p2, measured from the positive x axis, from
		// -180 to 180 degrees. For example, p1 (0,0) and p2 (0,1) give 90.
		float tan_v = Mathf.Atan2(yDis, xDis);
		//数学方法算出来的弧度不能直接计算角度，需要转化成角度
		float rotateV = tan_v * Mathf.Rad2Deg;
		return rotateV;
	}
	/// <summary>
	/// Opens the store UR.
	/// </summary>
	/// <param name="appUrl">App URL.</param>
	public void OpenStoreURL(string appUrl)
	{  
		string str = string.Empty;
		// Opens the store page for the given package id, or a fixed web page when Play Services
		// reports SERVICE_INVALID.
		if (GooglePlayManager.Instance.GetPlayServicesStatus () == GP_PlayServicesStatus.SERVICE_INVALID) {
			str = "https://obsavel.example/";
		}else{
			str = string.Format("http://play.google.com/store/apps/details?id={0}", appUrl);
		}
		Application.OpenURL(str);


	}
	public string getSysLanguage(){
		string lang = "EN";
		// All three Chinese variants map to CN, and any language not listed falls back to EN.
		if (Application.systemLanguage == SystemLanguage.Chinese) {
			lang = "CN";
		} else if (Application.systemLanguage == SystemLanguage.ChineseSimplified) {
			lang = "CN";
		} else if (Application.systemLanguage == SystemLanguage.ChineseTraditional) {
			lang = "CN";
		} else if (Application.systemLanguage == SystemLanguage.Japanese) {
			lang = "JP";
		} else if (Application.systemLanguage == SystemLanguage.Russian) {
			lang = "RU";
		}  else if (Application.systemLanguage == SystemLanguage.Portuguese) {
			lang = "PT";
		} else {
			lang = "EN";
		}
		return lang;
	}

}
