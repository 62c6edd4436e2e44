// Stand-in for the store, ad and game-server services (not the real ones): the store answers unpaid, ads print, boards keep each best.
using System;
using System.Collections.Generic;

public class BillingServerManager : Singleton_Normal<BillingServerManager>
{
	bool _isWorking = false;
	// Nothing is ever bought through the stand-in: only code among the tests adds to this.
	List<string> _owned = new List<string> ();
	List<Action<string, bool>> _purchaseCalls = new List<Action<string, bool>> ();
	List<Action<bool>> _restoreCalls = new List<Action<bool>> ();

	public bool IsWorking {
		get { return _isWorking; }
	}

	public void init(Action<bool> callback)
	{
		_isWorking = true;
		if (callback != null)
			callback (true);
	}

	public bool IsProductPurchased(string id)
	{
		return _owned.Contains (id);
	}

	public void addPurchaseResulCalFun(Action<string, bool> callback)
	{
		_purchaseCalls.Add (callback);
	}

	// Answers unpaid: each added callback gets (id, false) once.
	public void Buy(string id)
	{
		List<Action<string, bool>> calls = new List<Action<string, bool>> (_purchaseCalls);
		_purchaseCalls.Clear ();
		foreach (Action<string, bool> c in calls)
			c (id, false);
	}

	public void addRestoreResulCalFun(Action<bool> callback)
	{
		_restoreCalls.Add (callback);
	}

	// The query succeeds: each added callback gets true once.
	public void RestorePurchases()
	{
		List<Action<bool>> calls = new List<Action<bool>> (_restoreCalls);
		_restoreCalls.Clear ();
		foreach (Action<bool> c in calls)
			c (true);
	}
}

public class AdServerManager : Singleton_Normal<AdServerManager>
{
	bool _isInit = false;

	public void init()
	{
		_isInit = true;
	}

	public void ShowAd_Normal()
	{
		Console.WriteLine ("[ad] interstitial");
	}

	public bool isRewardAdReady()
	{
		return _isInit;
	}

	public void ShowAd_Reward(Action<bool> callback)
	{
		Console.WriteLine ("[ad] reward");
		callback (true);
	}
}

public class GameServerManager : Singleton_Normal<GameServerManager>
{
	bool _isWorking = false;
	// best score per board, in the order boards were first submitted
	List<string> _boards = new List<string> ();
	Dictionary<string, long> _best = new Dictionary<string, long> ();

	public bool IsWorking {
		get { return _isWorking; }
	}

	public void OpenServer(Action<bool> callback)
	{
		_isWorking = true;
		callback (true);
	}

	public void SubmitScore(string board, long score)
	{
		if (!_best.ContainsKey (board)) {
			_boards.Add (board);
			_best [board] = score;
		} else if (score > _best [board]) {
			_best [board] = score;
		}
	}

	public void ShowAllLeaderBoards()
	{
		foreach (string b in _boards)
			Console.WriteLine ("[board] " + b + " " + _best [b]);
	}
}
