/*
 * Shows a cross-promotion banner read from a remote XML config. Start hides the canvas group and
 * destroys the object at once on first run or when ads are off. Otherwise loadXML downloads the
 * config, and ConfigXML stops if this app's identifier is in the ban list and collects the entries
 * for the GameType section. LoadFireGG then picks a random entry other than this app, and
 * ShowFireGG fades the button in once the image arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;

public class FireGG : MonoBehaviour
{

	public enum GType{
		action,
		puzzle,
		robot,
		other
	}

	public GType GameType;

	public Button ImageButton;

	WWW www;

	string _PackageName;

	string[] _FireGGParam;

	Dictionary<string,string[]> inforAll=new Dictionary<string, string[]>();

	public string ConfigXMLUrl="https://www.obsavelstudio.example/fireads.xml";

	CanvasGroup canvasG;

	void Start()
	{
		if(canvasG==null){
			canvasG=GetComponent<CanvasGroup>();
		}
		canvasG.blocksRaycasts=false;
		canvasG.alpha=0;

		GameDataManager.Instance.loadData();
		if(GameDataManager.gameParam.isFirst||!GameDataManager.gameParam.isShowAds){
			CloseFireGG();
		}

		_PackageName = Application.identifier;

		if(ConfigXMLUrl.Length>0){
			StartCoroutine("loadXML");
		}



	}

	#region loadConfig
	IEnumerator loadXML(){

		// Appending a random number from 87 to 7048 gives each request URL a varying query string.
		www=new WWW(ConfigXMLUrl+"?"+Random.Range(87,7049));

		yield return www;
		if(!string.IsNullOrEmpty(www.error)){
			ErrAndDestory(www.error);
		}else{
			ConfigXML(www.text);
		}

	}

	void ConfigXML(string xml){
		XmlDocument _x=new XmlDocument();
		_x.XmlResolver=null;
		_x.LoadXml(xml);
		XmlNodeList xNodeList;
		string typeAds="ad_android";


		xNodeList = _x.SelectSingleNode("fireads").SelectSingleNode("ban").ChildNodes;
		foreach(XmlNode xn in xNodeList){
			if(_PackageName==xn.InnerXml){

				ErrAndDestory("Ban");
				return;
			}
		}
		xNodeList = _x.SelectSingleNode("fireads").SelectSingleNode("type_"+GameType).SelectNodes(typeAds);

		foreach(XmlNode xn in xNodeList){

			XmlNode _id=xn.FirstChild;
			XmlNode _img=_id.NextSibling;
			XmlNode _gotoUrl=_img.NextSibling;
			// Each ad node is read by position: first child is the id, then the image, then the
			// target URL. A repeated id makes Dictionary.Add throw.
			inforAll.Add(_id.InnerXml,new string[]{_img.InnerXml,_gotoUrl.InnerXml});

		}


		if(inforAll.Count>0){
			LoadFireGG();

		}

	}
	void LoadFireGG(){
		// Dropping this app's own identifier keeps it from promoting itself; if that was the only
		// entry, nothing is shown and the canvas stays hidden.
		inforAll.Remove(_PackageName);
		List<string> keyList=new List<string>(inforAll.Keys);
		if(keyList.Count==0){
			return;
		}
		int _nrand=Random.Range(0,keyList.Count);
		string[] _ad=inforAll[keyList[_nrand]];
		_FireGGParam=new string[]{keyList[_nrand],_ad[0],_ad[1]};

		CacheImage.Cache(this,ShowFireGG).DownLoad(_FireGGParam[1],_FireGGParam[0]);
	}

	void ShowFireGG(Texture2D _t){
		Sprite _sp = Sprite.Create(_t,new Rect(0,0,500,500),Vector2.zero);
		ImageButton.image.sprite= _sp;

		canvasG.blocksRaycasts=true;
		canvasG.alpha=0f;
		canvasG.DOFade(1f, .3f).SetUpdate(true);

	}
	void ErrAndDestory(string e){
		Debug.Log(e);
		Destroy(this.gameObject);
	}
	#endregion

	public void CloseFireGG(){
		Destroy(this.gameObject);
	}
	public void OpenFireGGUrl(){
		// _FireGGParam is only set once an ad has been chosen in LoadFireGG.
		Application.OpenURL(_FireGGParam[2]);
	}
}
