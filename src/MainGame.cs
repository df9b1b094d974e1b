/*
 * Holds game-wide static settings and state: money, locale, save slot, volumes and daylight hours.
 * Raising money dispatches a moneyChange event, while a decrease or an equal value changes it
 * silently. setDefault resets the timer and money. The locale is loaded lazily from an XML text
 * resource named after defaultLocale.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

public class MainGame
{
	public static string profileSave = "player1";
	private static int _globalMoney = 6500;
	public static int globalMoney {
		get { return _globalMoney; }

		set {
			if (value > _globalMoney) {
				_globalMoney = value;
				CylerexActivity.dispatchListener (moneyEvent);
			}
			else {
				_globalMoney = value;
			}
		}
	}
		
	private static CylerexEvent moneyEvent = new CylerexEvent ("moneyChange");

	public static void setDefault () {	
		TimerManager.setDefault();
		_globalMoney = 6500;
	}


	public static string defaultLocale = "pt_br";
	public static int slotSaving = 0;
	public static int defaultMusicVolume = 30;
	public static int defaultSfxVolume = 70;
	public static Language _language;
	
	public static int morningHour = 7;
	public static int sunshineHour = 19;


	public static Language locale {
		get { 
			if(_language == null)
				loadLanguages();
			
			return _language; 
		}

	}
	
	public static void loadLanguages () {


		// Any code other than these two falls back to en_us before loading.
		if(! (defaultLocale == "pt_br" || defaultLocale == "en_us") ) {
			defaultLocale = "en_us";
		}
		XmlSerializer serializer = new XmlSerializer(typeof(Language));
		_language = serializer.Deserialize(new StringReader(Resources.Load ("locale/"+defaultLocale).ToString())) as Language;	

		GC.Collect ();
	}
		
}
