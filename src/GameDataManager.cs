/*
 * Keeps one static _gameData of settings and best scores and mirrors its public fields to
 * PlayerPrefs by reflection, each under the field's own name. loadData fills it once from stored
 * keys, and writeData saves it back. clearData wipes PlayerPrefs and drops the object, so the next
 * loadData starts from the defaults.
 */
using UnityEngine;
using System.Reflection;

public class GameDataManager
{

	public class _gameData{

		public int max_zombie=0;
		public int max_boss=0;
		public int max_dis=0;
		public int max_time=0;

		public int resetTime=0;
		public string name="EscapeFromZombieRoad_obsavel";
		public string language="English";
		public bool isMusic=true;
		public bool isSound=true;
		public bool isFirst=true;
		public bool isShowAds=true;

		public _gameData(){
			
		}
	}

	static GameDataManager _instance;


	public static GameDataManager Instance {
		get {
			if (_instance == null) {
				_instance = new GameDataManager ();
			}
			return _instance;
		}
	}

	public static _gameData gameParam;

	public void writeData(){
		System.Type type=typeof(_gameData);
		FieldInfo[] FieldInfos = type.GetFields();
		foreach(FieldInfo info in FieldInfos){

			// Only int, float, string and bool fields are stored, and fields of any other type are
			// skipped. Bools are written as 1 or 0 because PlayerPrefs has no bool type.
			if(info.FieldType.Equals(typeof(int))){
				PlayerPrefs.SetInt(info.Name,(int)info.GetValue(gameParam));
				continue;
			}
			if(info.FieldType.Equals(typeof(float))){
				PlayerPrefs.SetFloat(info.Name,(float)info.GetValue(gameParam));
				continue;
			}

			if(info.FieldType.Equals(typeof(string))){
				PlayerPrefs.SetString(info.Name,info.GetValue(gameParam).ToString());
				continue;

			}
			if(info.FieldType.Equals(typeof(bool))){
				PlayerPrefs.SetInt(info.Name,((bool)info.GetValue(gameParam))?1:0);
				continue;
			}


		}


	}

	public void loadData(){
		// Loads only once per session; later calls keep the in-memory values even if PlayerPrefs
		// has changed.
		if(gameParam != null)
			return;
		gameParam = new _gameData ();
		System.Type type=typeof(_gameData);
		FieldInfo[] FieldInfos = type.GetFields();
		foreach(FieldInfo info in FieldInfos){
			if(PlayerPrefs.HasKey(info.Name)){

				if(info.FieldType.Equals(typeof(int))){
					info.SetValue(gameParam,PlayerPrefs.GetInt(info.Name));
					continue;
				}
				if(info.FieldType.Equals(typeof(float))){
					info.SetValue(gameParam,PlayerPrefs.GetFloat(info.Name));
					continue;
				}

				if(info.FieldType.Equals(typeof(string))){
					info.SetValue(gameParam,PlayerPrefs.GetString(info.Name));
					continue;
				}
				if(info.FieldType.Equals(typeof(bool))){
					// Any stored value other than 0 reads back as true.
					info.SetValue(gameParam,PlayerPrefs.GetInt(info.Name)==0?false:true);
					continue;
				}

			}
		}
		// language is always overwritten with the current system language code, so a stored value
		// never survives loading.
		gameParam.language = MUtilsox.Instance.getSysLanguage();

	}
	public void clearData(){
		PlayerPrefs.DeleteAll ();
		gameParam = null;
	}
}
