using UnityEngine;
using System.Collections.Generic;

public static class Plugins
{
	public enum E_MODE
	{
		TEST	= 0,
		IOS		= 1,
		ANDROID	= 2,
		WEB		= 3,
	}

	private static LinkedList<string>	debugs;
	private static E_MODE				mode = E_MODE.TEST;
	private static IEMail				email;
	private static IConnection			connection;
	private static IGoogleAnalitycs		googleAnalitycs;
	private static IService				service;
	private static IPurchases			purchases;
	private static IFacebook			facebook;
	private static ISocial				social;
	private static ITapjoy				tapjoy;
	private static IAppReceiver			appReceiver;
	private static IChartboost			chartboost;
	private static IAdMob				adMob;
	private static IOdnoclassniki		odnoclassniki;
	private static IAndroidShowMessage	androidShowMessage;

	private static IVungle				vungle;

	#if UNITY_ANDROID
	private static AndroidJavaClass		plugins;
	#endif

	#region - INTERFACES -

	private interface IAppReceiver
	{
		void	release();
	}

	#endregion

	#region - CLASSES -

	private class CAppReceiver : CRelator, IAppReceiver
	{
		public CAppReceiver()
		{
			createGO();
			enablePause();
		}

		public override void	onPause(bool pause)
		{
			if (!pause && Plugins.mode == E_MODE.ANDROID)
			{
				#if UNITY_ANDROID
				Plugins.plugins.CallStatic("onAppResume");
				#endif
			}
		}
	}

	#endregion

	#region - STRUCTURS -

	public struct SUnityString
	{
		public string	str;
	}

	#endregion

	public static void	init()
	{
		try
		{
			if (Config.getParams().plugins == E_PLUGINS.AUTO)
			{
				if (Platform.getCurrent() == E_PLATFORM.IOS)
				{
					mode = E_MODE.IOS;
				}
				else if (Platform.getCurrent() == E_PLATFORM.ANDROID)
				{
					mode = E_MODE.ANDROID;
				}
				else
				{
					mode = E_MODE.WEB;
				}
			}
			else if (Config.getParams().plugins == E_PLUGINS.DEBUG)
			{
				mode = E_MODE.TEST;
			}
			else
			{
				mode = E_MODE.WEB;
			}

			if (mode == E_MODE.WEB)
			{
				email					= new CWebEMail();
				connection				= new CWebConnection();
				googleAnalitycs			= new CWebGoogleAnalitycs();
				purchases				= new CWebPurchases();
				service					= new CWebService();
				facebook				= new CWebFacebook();
				social					= new CWebSocial();
				tapjoy					= new CWebTapjoy();
				appReceiver				= new CAppReceiver();
				chartboost				= new CWebChartboost();
				adMob					= new CWebAdMob();
				odnoclassniki			= new CWebOdnoclassniki();
				androidShowMessage		= new CWebAndroidShowMessage();
				vungle					= new CWebVungle();
			}
			else if (mode == E_MODE.IOS)
			{
				Fwk.getCsl().addError("Plugins error detect mode '" + mode.ToString() + "'");
			}
			else if (mode == E_MODE.ANDROID)
			{
				#if UNITY_ANDROID
				{
					plugins = new AndroidJavaClass("com.torvazo.plugins.Plugins");

					using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							plugins.CallStatic(	"init", currentActivity,
												Config.isDebugEnabled(), Config.getParams().purchasesType,
												Config.getParams().purchasesData1, Config.getParams().purchasesData2,
												Config.getParams().googleAnalitycsAccount, Config.getParams().facebookAppId);
						}
					}

					service					= new CAndroidService();
					email					= new CAndroidEMail();
					connection				= new CAndroidConnection();
					googleAnalitycs			= new CAndroidGoogleAnalitycs(plugins.CallStatic<AndroidJavaObject>("getGoogleAnalitycs"));
					purchases				= new CAndroidPurchases(plugins.CallStatic<AndroidJavaObject>("getPurchases"));
					facebook				= new CAndroidFacebook(plugins.CallStatic<AndroidJavaObject>("getFacebook"));
					social					= new CWebSocial();
					tapjoy					= new CAndroidTapjoy(plugins.CallStatic<AndroidJavaObject>("getTapjoy"));
					appReceiver				= new CAppReceiver();
					chartboost				= new CWebChartboost();
					adMob					= new CWebAdMob();
					odnoclassniki			= new CAndroidOdnoclassniki(plugins.CallStatic<AndroidJavaObject>("getOdnoclassniki"));
					androidShowMessage		= new CAndroidShowMessage(plugins.CallStatic<AndroidJavaObject>("getShowToast"));
					vungle					= new CAndroidVungle(plugins.CallStatic<AndroidJavaObject>("getVungle"));
					vungle.init("YOUR_VUNGLE_APP_ID");

					Chartboost.CBBinding.init();
					Chartboost.CBBinding.cacheInterstitial(null);

					Platform.updateSavePath(plugins.CallStatic<string>("getSavePath"));
				}
				#endif
			}
			else
			{
				debugs					= new LinkedList<string>();
				email					= new CTestEMail();
				connection				= new CTestConnection();
				googleAnalitycs			= new CTestGoogleAnalitycs();
				purchases				= new CTestPurchases();
				service					= new CTestService();
				facebook				= new CTestFacebook();
				social					= new CTestSocial();
				tapjoy					= new CTestTapjoy();
				appReceiver				= new CAppReceiver();
				chartboost				= new CWebChartboost();
				adMob					= new CWebAdMob();
				odnoclassniki			= new CWebOdnoclassniki();
				androidShowMessage		= new CWebAndroidShowMessage();
				vungle					= new CWebVungle();
			}
		}
		catch (System.Exception exp)
		{
			Fwk.getCsl().addError("Plugin error:\n" + exp);
		}
	}
	public static void	release()
	{
		try
		{
			email.release();
			connection.release();
			googleAnalitycs.release();
			service.release();
			purchases.release();
			facebook.release();
			social.release();
			tapjoy.release();
			chartboost.release();
			adMob.release();
			odnoclassniki.release();
			androidShowMessage.release();
			vungle.release();

			if (appReceiver != null)
			{
				appReceiver.release();
				appReceiver = null;
			}

			if (mode == E_MODE.IOS)
			{
			}
			else if (mode == E_MODE.ANDROID)
			{
				#if UNITY_ANDROID
				plugins.CallStatic("release");
				#endif
			}
		}
		catch (System.Exception exp)
		{
			Fwk.getCsl().addError("Plugin error:\n" + exp);
		}
	}

	public static string	robDebug()
	{
		try
		{
			if (mode == E_MODE.IOS)
			{
			}
			else if (mode == E_MODE.ANDROID)
			{
				#if UNITY_ANDROID
				return plugins.CallStatic<string>("robDebug");
				#endif
			}
			else if (debugs != null && debugs.First != null)
			{
				string	ret = debugs.First.Value;
				debugs.RemoveFirst();
				return ret;
			}
		}
		catch (System.Exception exp)
		{
			Fwk.getCsl().addError("Plugin error:\n" + exp);
		}
		return string.Empty;
	}

	public static void	addDebug(Object obj)
	{
		if (debugs != null && obj != null)
		{
			debugs.AddLast(obj.ToString());
		}
	}

	#region - GETTERS / SETTERS -

	public	static E_MODE					getMode()				{ return (mode); }
	public  static IEMail					getMail()				{ return (email); }
	public  static IConnection				getCon()				{ return (connection); }
	public  static IGoogleAnalitycs			getGan()				{ return (googleAnalitycs); }
	public  static IService					getService()			{ return (service); }
	public  static IPurchases				getPurs()				{ return (purchases); }
	public  static IFacebook				getFacebook()			{ return (facebook); }
	public  static ISocial					getSocial()				{ return (social); }
	public  static ITapjoy					getTapjoy()				{ return (tapjoy); }
	public  static IChartboost				getChartboost()			{ return (chartboost); }
	public  static IAdMob					getAdMob()				{ return (adMob); }
	public  static IOdnoclassniki			getOdnoclassniki()		{ return (odnoclassniki); }
	public  static IAndroidShowMessage		getAndroidMessage()		{ return (androidShowMessage); }
	public  static IVungle					getVungle()				{ return (vungle); }

	#endregion
}
