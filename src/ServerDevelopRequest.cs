/*
 * Implements the game's server request layer as a Unity component that survives scene loads. init
 * picks the live or development endpoints from mode, stores itself in IST and wires a WWWClient
 * whose failure hooks lead to one retry dialog. Each request method builds a numbered Send packet
 * and serializes it to JSON. It then assigns a handler to the client's single onDone slot and
 * calls RequestEncoding. The handler deserializes the matching Response type, updates local state
 * through UserDataCtrl, LocalDataManager or scene controllers, and calls complete only on the
 * branches it names; a false isSuccess goes to onFaillMessage with the packet's PROTOCOL. Login
 * runs getUserKey before connection, which reads the isGoogleLogin flag that getUserKey leaves.
 * Map and profile image uploads skip WWWClient and post PNG bytes with HttpWebRequest from
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Net;

public class ServerDevelopRequest : ServerRequest
{
	//소켓통신일수도 http 통신일수도 있으니까 각자 넘겨줄수 있도록 구현
	private const string map_POST_WEB_REQUEST = "POST";
	private const string profile_POST_WEB_REQUEST = "POST";

	[HideInInspector]
	public SERVERMODE mode;

	/// <summary>
	/// Assigned in init and used by the static OnFailMsg, so that method needs init to have run
	/// first.
	/// </summary>
	public static ServerDevelopRequest IST;

	/// <summary>
	/// Shared by every JSON request. Its onDone delegate is reassigned by each request method, so
	/// setting up a new request replaces the handler the previous request assigned. Multi-step
	/// flows therefore start the next request from inside the previous callback.
	/// </summary>
	private WWWClient client;
	/// <summary>
	/// Base endpoint for JSON requests when mode is JAP; _devurl is used for every other mode.
	/// </summary>
	private string _url = "http://game-server.example:8787/Contact.aspx";
	private string _devurl = "http://dev-server.example:8787/Contact.aspx";
	/// <summary>
	/// init overwrites both upload endpoints according to mode, so these starting values only
	/// matter before init runs.
	/// </summary>
	private string mapURL = "http://game-server.example:8787/ImageUpload.aspx";
	private string profileURL = "http://game-server.example:8787/ProfilUpload.aspx";
	/// <summary>
	/// Set by getUserKey and read by the connection callback that runs right after it, to choose
	/// where the user key comes from.
	/// </summary>
	private bool isGoogleLogin;

	/// <summary>
	/// Sent as the client version inside the Send100 connection packet.
	/// </summary>
	private int appVersion = 120;
	#region interface overridding
	/// <summary>
	/// Must run before any request, because every request method dereferences client. Also
	/// registers both failure hooks and always returns true.
	/// </summary>
	public override bool init()
	{
		IST = this;
		if (mode == SERVERMODE.JAP)
		{
			client = new WWWClient(this, _url);
			mapURL = "http://game-server.example:8787/ImageUpload.aspx";
			profileURL = "http://game-server.example:8787/ProfilUpload.aspx";
		}
		else
		{
			client = new WWWClient(this, _devurl);
			mapURL = "http://dev-server.example:8787/ImageUpload.aspx";
			profileURL = "http://dev-server.example:8787/ProfilUpload.aspx";
		}

		// Both client failure paths end in onFaillMessage(int, string), which shows the shared
		// retry dialog.
		client.onFail = onFail;
		client.onDisposed = onDisposed;

		// Keeps IST and client alive across the move to the TITLE scene that the failure dialog
		// performs.
		DontDestroyOnLoad(this);
		return true;
	}

	/// <summary>
	/// Error text containing "connect" (ordinal, case-sensitive) is reported as sort 1 with a fixed
	/// key. Any other error text is passed through unchanged as sort 0.
	/// </summary>
	private void onFail(WWW www)
	{
		if (www.error.Contains("connect"))
		{
			onFaillMessage(1, "FailMsg_ConnectError1");
		}
		else
		{
			onFaillMessage(0, www.error);
		}
	}

	/// <summary>
	/// A disposed client is treated as a timeout and reported as sort 1.
	/// </summary>
	private void onDisposed()
	{
		D.Log("onDisposed");
		onFaillMessage(1, "Connect Timeout!!!!!!!!!!!!!!!!!!!!");
	}

	/// <summary>
	/// Static entry that opens the same failure dialog through IST. It throws a
	/// NullReferenceException if init has not yet set IST.
	/// </summary>
	public static void OnFailMsg()
	{
		IST.onFaillMessage(1, "asdfasdf");
	}

	/// <summary>
	/// Central failure handler. sort and error reach only the warning log, and the dialog shows one
	/// fixed text. On the title scene the click quits; elsewhere it resets the in-game state for
	/// the current LevelMode and goes back to TITLE.
	/// </summary>
	private void onFaillMessage(int sort, string error)
	{
		Debug.LogWarning("서버통신 [" + sort + "] Fail : " + error);

		bool quit = false;

		//지금 타이틀 씬이면 게임을 종료시켜준다.
		if (SceneMoveCtrl.Instance.GetCurrScene().Equals(GameScene.TITLE))
		{
			quit = true;
		}

		string message = "FailMsg_ConnectError1";

		switch (sort)
		{
			case 0:
				message = "FailMsg_ConnectError1_UnknownAccessError";
				break;
			case 1:
				message = "FailMsg_ConnectError1_BadConnection";
				break;
			default:
				message = "FailMsg_ConnectError1_UnknownError";
				break;
		}
		// The click action chooses the manager from LevelMode.CurrMode: MAIN and BROWSER have
		// their own, and every other mode falls through to TestGameLevelManager.
		onFaillMessage("ネットワークが不安定です。\nしばらくしてから、もう一度\nお試しください。", quit, () =>
		{
			if (LevelMode.CurrMode == MODE.MAIN)
			{
				MainGameLevelManager.Instance.InitRelatedIngame();
			}
			else if (LevelMode.CurrMode == MODE.BROWSER)
			{
				CustomGameLevelManager.Instance.InitRelatedIngame();
			}
			else
			{
				TestGameLevelManager.Instance.InitRelatedIngame();
			}
			// SuccessConnection is handed to GotoScene as its callback rather than called here, so
			// it runs when GotoScene invokes it.
			SceneMoveCtrl.Instance.GotoScene(GameScene.TITLE, () => { TitleSceneCtrl.Instance.SuccessConnection(); });
		});
	}

	/// <summary>
	/// Quit is requested before clickaction runs, so on the title scene the recovery action is
	/// still invoked right after Application.Quit is called.
	/// </summary>
	private void onFaillMessage(string msg, bool quit, System.Action clickaction)
	{
		MessageBoxCtrl.ShowMessage(msg, () =>
		{
			//게임을 종료시킨다.
			if (quit)
			{
				Application.Quit();
			}

			if (clickaction != null)
			{
				clickaction();
			}
		});
	}

	public override bool isEnableRequest()
	{
		return client.enableRequest;
	}

	/// <summary>
	/// Settles the user key before connection runs and records the path in isGoogleLogin. With a
	/// GID, or with a stored key, complete(true) fires at once with no request. Only a guest with
	/// no stored key sends Send98.
	/// </summary>
	private void getUserKey(System.Action<object> complete)
	{
		D.Log("====getUserKey");
		if (string.IsNullOrEmpty(PlayServiceManager.Instance.GID))
		{
			D.Log("getUserKey string.IsNullOrEmpty(PlayServiceManager.Instance.GID)");
			isGoogleLogin = false;
			//userkey가 없으면 유저키를 발급받는 요청을 한다. 게스트로 시작!!
			if (string.IsNullOrEmpty(UserDataCtrl.getUser_key()))
			{
				// complete runs only after USER_KEY is stored. A failed reply shows the failure
				// dialog and never calls complete, so connection does not continue.
				Send98 packet = new Send98();
				string json = packet.convertJson();
				D.Log("json : " + json);
				client.onDone = (www) =>
				{
					string jsonSTR = www.text;
					Response99 data = JsonUtility.Deserialize<Response99>(jsonSTR);

					if (data.isSuccess)
					{
						UserDataCtrl.setUser_key(data.USER_KEY);
						if (complete != null)
						{
							complete(data.isSuccess);
						}
					}
					else
					{
						onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
					}
				};
				client.RequestEncoding(json);
			}
			//이미 있으면??
			else
			{
				if (complete != null)
				{
					complete(true);
				}
			}
		}
		else
		{
			D.Log("getUserKey PlayServiceManager.Instance.GID   //" + PlayServiceManager.Instance.GID);
			// No request is made on this path; connection later copies the GID into the stored
			// user key.
			isGoogleLogin = true;
			if (complete != null)
			{
				complete(true);
			}
		}
	}

	/// <summary>
	/// Reports true to the caller whatever connection passes. connection itself calls back only for
	/// RESULT 0 or after the RESULT 4 nickname flow.
	/// </summary>
	public override void requestConnection(System.Action<object> complete)
	{
		connection((obj) =>
		{
			if (complete != null)
			{
				complete(true);
			}
		});
	}

	/// <summary>
	/// Runs getUserKey first, then sends Send100 and handles the reply. The steps must run in this
	/// order because isGoogleLogin is only valid after getUserKey completes.
	/// </summary>
	public override void connection(System.Action<object> complete)
	{
		//다하면 콜백을 부른다
		getUserKey((obj) =>
		{
			string userkey;
			// When a GID exists it replaces the stored user key; otherwise the guest key kept by
			// getUserKey is used.
			if (isGoogleLogin)
			{
				D.Log("connection PlayServiceManager.Instance.GID   //" + PlayServiceManager.Instance.GID);
				userkey = PlayServiceManager.Instance.GID;
				UserDataCtrl.setUser_key(userkey);
			}
			else
			{
				D.Log("connection PlayServiceManager.Instance.GID   isGoogleLogin == false");
				userkey = UserDataCtrl.getUser_key();
			}

			Send100 packet = new Send100(appVersion);
			string json = packet.convertJson();

			client.onDone = (www) =>
			{
				string jsonSTR = www.text;
				Response101 data = JsonUtility.Deserialize<Response101>(jsonSTR);
				if (data.isSuccess)
				{
					D.Log("connection Result // " + data.RESULT);
					// The update URL and authenticode are stored before the notice is checked, so
					// they are kept even when a null NOTICE ends the flow.
					GameManager.Instance.SetAppURL(data.GAME_UPDATE_URL);
					UserDataCtrl.setAuthenticode(data.AUTHENTICODE);

					string notice = TransformNoticeString(data.NOTICE);
					// TransformNoticeString already showed a quit dialog for a null notice.
					// Returning here skips the RESULT switch and never calls complete.
					if (notice == null)
						return;

					// Only RESULT 0 and 4 reach complete, each after the user closes the notice
					// box. Cases 1 to 3 end in the update page, a quit, or the notice then a quit;
					// 5 goes to the failure dialog; any other value does nothing.
					switch (data.RESULT)
					{
						case 0://정상접속
							UserDataCtrl.setUserNum(data.USERNUM);
							MessageBoxCtrl.ShowMessage(notice, () =>
							{
								if (complete != null)
								{
									complete(data.isSuccess);
								}
							});

							break;
						case 1:
							// Cases 1 to 5 call UIBlock(false) before prompting; case 0 leaves the
							// block state unchanged.
							GameManager.Instance.UIBlock(false);
							MessageBoxCtrl.ShowMessage("アップデートをして下さい。", () =>
							{
								//업데이트를 하도록 요청 , 마켓으로 날려야 한다.
								Application.OpenURL(data.GAME_UPDATE_URL);
							});

							break;
						case 2:
							GameManager.Instance.UIBlock(false);
							MessageBoxCtrl.ShowMessage("このアカウントは使えません。お問い合わせ下さい。", () =>
							{
								Application.Quit();
							});
							break;
						case 3://서버공지표시
							GameManager.Instance.UIBlock(false);
							MessageBoxCtrl.ShowMessage(notice, () =>
							{
								Application.Quit();
							});
							break;
						case 4:
							GameManager.Instance.UIBlock(false);
							// The user picks a nickname and requestNickName registers it, retrying
							// on RESULT 1. Only then is the notice shown and complete called.
							TitleSceneCtrl.Instance.UnsignedNickname((getnickname) =>
							{
								requestNickName(getnickname, (result) =>
								{
									MessageBoxCtrl.ShowMessage(notice, () =>
									{
										if (complete != null)
										{
											complete(data.isSuccess);
										}
									});
								});
							});
							break;
						case 5:
							GameManager.Instance.UIBlock(false);
							//login false
							onFaillMessage(packet.PROTOCOL, "Msg_LoginFaill");
							break;
					}

				}
				else
				{
					GameManager.Instance.UIBlock(false);
					onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
				}
			};

			client.RequestEncoding(json);
		});
	}

	/// <summary>
	/// Returns null after showing a quit dialog when NOTICE is missing. Otherwise each "/" becomes
	/// a line break, so "A/B/C" becomes three lines.
	/// </summary>
	private string TransformNoticeString(string getNotice)
	{
		if (getNotice == null)
		{
			MessageBoxCtrl.ShowMessage("サーバーに接続出来ませんでした。しばらく待ってから接続して下さい。", () =>
			{
				Application.Quit();
			});
			return null;
		}

		return getNotice.Replace("/", "\n");
	}

	/// <summary>
	/// Registers a nickname with the client type. RESULT 0 stores USERNUM and completes with true.
	/// Any other RESULT value besides 1 and 2 does nothing.
	/// </summary>
	public override void requestNickName(string nickname, System.Action<object> complete)
	{
		D.Log("====requsetNickName : " + nickname);
		Send102 packet = new Send102(nickname, getClientType());
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response103 data = JsonUtility.Deserialize<Response103>(jsonSTR);

			if (data.isSuccess)
			{
				switch (data.RESULT)
				{
					case 0:
						UserDataCtrl.setUserNum(data.USERNUM);
						if (complete != null)
						{
							complete(true);
						}
						break;
					// Shows a localized message, asks again, and calls requestNickName
					// recursively, forwarding its result to the original complete. This repeats
					// until the server answers 0 or 2.
					case 1:
						MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("NICKNAME_003"), () =>
						{
							TitleSceneCtrl.Instance.UnsignedNickname((getnickname) =>
							{
								requestNickName(getnickname, (result) =>
								{
									if (complete != null)
									{
										complete(result);
									}
								});
							});
						});
						break;
					case 2:
						onFaillMessage(packet.PROTOCOL, "Msg_CreateNickNameFaill");
						break;
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json);
	}

	/// <summary>
	/// Applies the returned user data to UserDataCtrl before passing the same object to complete.
	/// </summary>
	private void requestUserInfo(System.Action<object> complete)
	{
		Send104 packet = new Send104();
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response105 data = JsonUtility.Deserialize<Response105>(jsonSTR);

			if (data.isSuccess)
			{
				UserData userdata = data.getUserData();
				UserDataCtrl.Instance.ApplyUserData(userdata);

				//complete
				if (complete != null)
				{
					complete(userdata);
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json);
	}

	/// <summary>
	/// Runs the user-info and mail-list requests one after the other, each started from the
	/// previous callback, then completes with null.
	/// </summary>
	public override void requestRefreshUserData(System.Action<object> complete)
	{
		requestUserInfo((userinfodata) =>
		{
			requestMailList((mailListData) =>
			{
				if (complete != null)
				{
					complete(null);
				}
			});
		});
	}

	/// <summary>
	/// On RESULT 0 it builds a NORMAL heart reward. For example, HART_COUNT 5 gives a Reward of
	/// count 5, which is applied locally and passed to complete. Any other RESULT ends without a
	/// callback.
	/// </summary>
	public override void requestChargeHeart(System.Action<object> complete)
	{
		Send126 packet = new Send126();
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response127 data = JsonUtility.Deserialize<Response127>(jsonSTR);

			if (data.isSuccess)
			{
				if (data.RESULT == 0)
				{
					Reward reward = new Reward();

					reward._rewardType = (int)eRewardType.HEART;
					reward._index = (int)eHeart.NORMAL;
					reward._count = data.HART_COUNT;

					//로컬 값 반영
					if (reward != null)
						reward.ApplyReward();

					if (complete != null)
					{
						complete(reward);
					}
				}
				else
				{
					//하트 충전 실패
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json);
	}

	/// <summary>
	/// Only REWARD[0] is converted and applied; further entries are ignored. complete is called
	/// only on RESULT 0.
	/// </summary>
	public override void requestGetPresent(System.Action<object> complete)
	{
		Send108 packet = new Send108();
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response109 data = JsonUtility.Deserialize<Response109>(jsonSTR);

			if (data.isSuccess)
			{
				if (data.RESULT == 0)
				{
					Reward reward = data.REWARD[0].ConvertRewardData();

					//로컬 값 반영
					if (reward != null)
						reward.ApplyReward();

					if (complete != null)
					{
						complete(reward);
					}
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json);
	}

	/// <summary>
	/// The mail array is stored in UserDataCtrl and also passed to complete.
	/// </summary>
	public override void requestMailList(System.Action<object> complete)
	{
		Send110 packet = new Send110();
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response111 data = JsonUtility.Deserialize<Response111>(jsonSTR);

			if (data.isSuccess)
			{
				//메일 리스트를 User Data에 보관하도록한다.
				UserDataCtrl.Instance.SetMailData(data.MAIL);

				if (complete != null)
				{
					complete(data.MAIL);
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json);
	}


	/// <summary>
	/// On RESULT 0 this completes with null and applies nothing locally; other RESULT values end
	/// without a callback.
	/// </summary>
	public override void requestGetPresentReward(int mailKey, int rewardType, int index, int count, System.Action<object> complete)
	{
		Send112 packet = new Send112(mailKey, rewardType, index, count);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response113 data = JsonUtility.Deserialize<Response113>(jsonSTR);

			if (data.isSuccess)
			{
				if (data.RESULT == 0)
				{
					if (complete != null)
					{
						complete(null);
					}
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json);
	}

	/// <summary>
	/// The MAIN mode wrapper sends mapKey 0 and trophyCount 0.
	/// </summary>
	public override void requestMainStageClear(int clearInfo, int clearLevel, int clearTime, int enterWorld, System.Action<object, int> complete)
	{
		requestStageClear((int)MODE.MAIN, clearInfo, clearLevel, 0, clearTime, 0, enterWorld, complete);
	}

	/// <summary>
	/// The packet also carries the current nickname. Local state changes only on RESULT 0: the MAIN
	/// mode and other modes update different data, and other RESULT values end silently.
	/// </summary>
	public override void requestStageClear(int modeInfo, int clearInfo, int clearLevel, int mapKey, int clearTime, int trophyCount, int enterWorld, System.Action<object, int> complete)
	{
		Send118 packet = new Send118(modeInfo, clearInfo, clearLevel, mapKey, clearTime, UserDataCtrl.Instance.GetNickname(), trophyCount, enterWorld);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			D.Log(www.text);
			Response119 data = JsonUtility.Deserialize<Response119>(jsonSTR);

			if (data.isSuccess)
			{
				if (data.RESULT == 0)
				{
					//받았다!!!
					if (modeInfo == (int)MODE.MAIN)
					{
						//본섭이 클리어에 성공했으니 로컬 값 올리고 웹데이터콜에 넣어준다
						CURRWORLD world = CURRWORLD.ONE;
						// Maps enterWorld 0 to 4 onto ONE to FIVE; for example, 2 gives THR. Any
						// value outside 0 to 4 leaves the default ONE.
						switch (enterWorld)
						{
							case 0:
								world = CURRWORLD.ONE;
								break;
							case 1:
								world = CURRWORLD.TWO;
								break;
							case 2:
								world = CURRWORLD.THR;
								break;
							case 3:
								world = CURRWORLD.FOUR;
								break;
							case 4:
								world = CURRWORLD.FIVE;
								break;
						}

						// The local stage index advances only on a successful clear. A failed
						// clear still reports NEW_RECORD.
						if (clearInfo == (int)GAMERESULT.SUCCESS)
						{
							UserDataCtrl.Instance.IncreaseLocalStageIndex(world, clearLevel);
						}

						// On a failed clear the list stays empty and is passed to complete as is.
						// On a success each reward is converted and applied before the callback.
						List<Reward> rewardList = new List<Reward>();

						if (clearInfo == (int)GAMERESULT.SUCCESS)
						{
							for (int i = 0; i < data.REWARD.Length; i++)
							{
								rewardList.Add(data.REWARD[i].ConvertRewardData());
							}

							//로컬 값 반영
							for (int i = 0; i < rewardList.Count; i++)
							{
								rewardList[i].ApplyReward();
							}
						}


						if (complete != null)
						{
							complete(rewardList, data.NEW_RECORD);
						}
					}
					else
					{
						//player haves a trophy
						UserDataCtrl.Instance.AddTrophy(trophyCount);

						// Outside MAIN, the trophies added above are the caller's trophyCount, not
						// a server value. The callback gets null in place of a reward list.
						if (complete != null)
						{
							complete(null, data.NEW_RECORD);
						}
					}
				}
				else
				{
					//뭔가 실패함..........
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json);
	}

	/// <summary>
	/// GetResponse is synchronous, so this blocks the calling frame until a reply or the 5000 ms
	/// timeout. A WebException opens the failure dialog as sort 1 and yields null; other exceptions
	/// propagate.
	/// </summary>
	private System.Net.HttpWebResponse TryHttpRequest(System.Net.HttpWebRequest request)
	{
		try
		{
			return (HttpWebResponse)request.GetResponse();
		}
		catch (WebException ex)
		{
			if (ex.Status == WebExceptionStatus.Timeout)
			{
				onFaillMessage(1, "Upload fail cause timeout");
			}
			else
			{
				onFaillMessage(1, "Upload fail : " + ex.Status);
			}

			Debug.Log(ex);
		}

		return null;
	}

	/// <summary>
	/// Runs as a coroutine so the loading overlay and UI block start before the blocking upload.
	/// </summary>
	public override void requestUploadUserMap(string maptitle, byte[] binary, System.Action<object> complete)
	{
		StartCoroutine(UserMapUpload(maptitle, binary, complete));
	}

	/// <summary>
	/// Posts the raw PNG bytes with metadata in headers, then parses a Response121 reply. complete
	/// receives TROPY_COUNT only when RESULT is 0.
	/// </summary>
	private IEnumerator UserMapUpload(string maptitle, byte[] binary, System.Action<object> complete)
	{
		GameManager.Instance.ShowServerLoading();
		GameManager.Instance.UIBlock(true);

		// Yields 0.2 seconds so frames with the loading overlay run before the synchronous network
		// calls stall the frame.
		yield return new WaitForSeconds(0.2f);


		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(mapURL);
		request.Method = map_POST_WEB_REQUEST;
		// HttpWebRequest.Timeout covers GetRequestStream and GetResponse, here 5000 ms each.
		request.Timeout = 5000;

		byte[] byteArray = binary;
		// WebHeaderCollection.Add accepts a single "name:value" string, which it splits at the
		// colon.
		request.Headers.Add("usernum:" + UserDataCtrl.getUserNum());

		D.Log("usermap size : " + byteArray.Length.ToString());
		request.Headers.Add("filesize:" + byteArray.Length.ToString());
		// The title and nickname are percent-encoded so that non-ASCII text is sent as ASCII; for
		// example, "a b" becomes "a%20b".
		request.Headers.Add("title:" + System.Uri.EscapeDataString(maptitle));
		request.Headers.Add("nickname:" + System.Uri.EscapeDataString(UserDataCtrl.Instance.GetNickname()));
		request.ContentType = "image/png";
		request.ContentLength = byteArray.Length;

		Stream dataStream = null;
		try
		{
			dataStream = request.GetRequestStream();
			dataStream.Write(byteArray, 0, byteArray.Length);
		}
		catch (System.Exception ex)
		{
			// A failure while opening or writing the request stream aborts the request, clears the
			// overlay and block, and shows the exception text. The coroutine then ends without
			// calling complete.
			request.Abort();
			GameManager.Instance.HideServerLoading();
			GameManager.Instance.UIBlock(false);
			D.Log(ex.ToString());
			MessageBoxCtrl.ShowMessage(ex.ToString());
			yield break;
		}
		dataStream.Close();

		// A null response means TryHttpRequest has already shown the failure dialog, so this only
		// clears the overlay and block.
		HttpWebResponse response = TryHttpRequest(request);
		if (response == null)
		{
			GameManager.Instance.HideServerLoading();
			GameManager.Instance.UIBlock(false);
			yield break;
		}

		D.Log("content Length : " + response.ContentLength);
		D.Log("content Type" + response.ContentType);

		Stream recieveStream = response.GetResponseStream();
		StreamReader reader = new StreamReader(recieveStream, System.Text.Encoding.UTF8);
		// The body is read as UTF-8 and closed before deserializing into Response121.
		string jsonStr = reader.ReadToEnd();
		D.Log("Response stream receive : [" + jsonStr + "]");
		reader.Close();
		recieveStream.Close();
		response.Close();

		Response121 data = JsonUtility.Deserialize<Response121>(jsonStr);

		// RESULT 1 and other non-zero values are only logged; the caller's complete is not invoked
		// for them.
		if (data.isSuccess)
		{
			if (data.RESULT == 0)
			{
				D.Log("제대로 올라감");
				if (complete != null)
				{
					complete(data.TROPY_COUNT);
				}
			}
			else if (data.RESULT == 1)
			{
				D.Log("200k 초과함");
			}
			else
			{
				D.Log("실패");
			}
		}
		else
		{
			// Here sort 120 shows up only in the warning log.
			onFaillMessage(120, data.getStatusMessage());
		}
		// Every path that reaches this point clears the overlay and the UI block, whatever the
		// result.
		GameManager.Instance.HideServerLoading();
		GameManager.Instance.UIBlock(false);

		D.Log("All stream close");
	}

	public override void requestUploadUserImage(byte[] binary, System.Action<object> complete)
	{
		StartCoroutine(UserImageUpload(binary, complete));
	}

	/// <summary>
	/// Same flow as UserMapUpload, but without title or nickname headers and with a Response133
	/// reply. complete receives PROFIL_URL on RESULT 0.
	/// </summary>
	private IEnumerator UserImageUpload(byte[] binary, System.Action<object> complete)
	{
		GameManager.Instance.ShowServerLoading();
		GameManager.Instance.UIBlock(true);

		yield return new WaitForSeconds(0.2f);

		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(profileURL);
		request.Method = profile_POST_WEB_REQUEST;
		request.Timeout = 5000; //5초

		byte[] byteArray = binary;
		request.Headers.Add("usernum:" + UserDataCtrl.getUserNum());
		D.Log("userimage size : " + byteArray.Length.ToString());
		request.Headers.Add("filesize:" + byteArray.Length.ToString());
		request.ContentType = "image/png";
		request.ContentLength = byteArray.Length;

		Stream dataStream = null;
		try
		{
			dataStream = request.GetRequestStream();
			dataStream.Write(byteArray, 0, byteArray.Length);
		}
		catch (System.Exception ex)
		{
			request.Abort();
			GameManager.Instance.HideServerLoading();
			GameManager.Instance.UIBlock(false);
			D.Log(ex.ToString());
			MessageBoxCtrl.ShowMessage(ex.ToString());
			yield break;
		}
		dataStream.Close();

		HttpWebResponse response = TryHttpRequest(request);
		if (response == null)
		{
			GameManager.Instance.HideServerLoading();
			GameManager.Instance.UIBlock(false);
			yield break;
		}

		D.Log("content Length : " + response.ContentLength);
		D.Log("content Type" + response.ContentType);

		Stream recieveStream = response.GetResponseStream();
		StreamReader reader = new StreamReader(recieveStream, System.Text.Encoding.UTF8);
		string jsonStr = reader.ReadToEnd();
		D.Log("Response stream receive : [" + jsonStr + "]");
		reader.Close();
		recieveStream.Close();
		response.Close();

		Response133 data = JsonUtility.Deserialize<Response133>(jsonStr);

		if (data.isSuccess)
		{
			if (data.RESULT == 0)
			{
				D.Log("제대로 올라감");
				if (complete != null)
				{
					complete(data.PROFIL_URL);
				}
			}
			else if (data.RESULT == 1)
			{
				D.Log("200k 초과함");
			}
			else
			{
				D.Log("실패");
			}
		}
		else
		{
			onFaillMessage(120, data.getStatusMessage());
		}
		GameManager.Instance.HideServerLoading();
		GameManager.Instance.UIBlock(false);
		D.Log("All stream close");
	}

	/// <summary>
	/// Stores the MAP list in UserDataCtrl and completes with REMAIN_TIME cast to int.
	/// </summary>
	public override void requestUserMapList(int searchType, string searchName, System.Action<object> complete)
	{
		Send106 packet = new Send106(searchType, searchName);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			D.Log(www.text);
			Response107 data = JsonUtility.Deserialize<Response107>(jsonSTR);

			if (data.isSuccess)
			{
				UserDataCtrl.Instance.SetUserMapList(data.MAP);

				if (complete != null)
				{
					complete((int)data.REMAIN_TIME);
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json);
	}



	/// <summary>
	/// complete(null) runs only on RESULT 0; other RESULT values end silently.
	/// </summary>
	public override void requestGradeRating(int rate, int userMapkey, string review, System.Action<object> complete)
	{
		Send122 packet = new Send122(rate, userMapkey, review);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			D.Log(www.text);
			Response123 data = JsonUtility.Deserialize<Response123>(jsonSTR);

			if (data.isSuccess)
			{
				if (data.RESULT == 0)
				{
					if (complete != null)
					{
						complete(null);
					}
				}
				else
				{
					//평점 실패
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json);
	}

	/// <summary>
	/// On RESULT 0 the whole Response129 is passed to complete; other RESULT values end silently.
	/// </summary>
	public override void requestStageEnter(int modeInfo, int stageLevel, int userMapKey, System.Action<object> complete)
	{
		Send128 packet = new Send128(modeInfo, stageLevel, userMapKey);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			D.Log(www.text);
			Response129 data = JsonUtility.Deserialize<Response129>(jsonSTR);

			if (data.isSuccess)
			{
				if (data.RESULT == 0)
				{
					//콜완성!!!
					if (complete != null)
					{
						complete(data);
					}
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json);
	}


	//결제 완료시 콥 호출
	public override void requestPurchaseWealth(int buyType, int buyIndex, string paymentInfo, System.Action<object> complete)
	{
		// Sends the purchase with its paymentInfo. On RESULT 0 it plays the purchase sound and
		// then handles the HEART, SET, ADS and BEACH buy types. A type outside these four gets no
		// callback.
		Send114 packet = new Send114(buyType, buyIndex, paymentInfo);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			D.Log(www.text);
			Response115 data = JsonUtility.Deserialize<Response115>(jsonSTR);

			if (data.isSuccess)
			{
				if (data.RESULT == 0)
				{
					BGMCtrl.Instance.SetPurchaseSound();
					// HEART adds a fixed count per index; for example, CASE3 adds 220. An index
					// with no match adds nothing but still completes.
					if (buyType == (int)eShopBasic.HEART)
					{
						//하트개수 더해주기
						if (buyIndex == (int)eShopHeart.CASE1)
						{
							UserDataCtrl.Instance.AddHeart(40);
						}
						else if (buyIndex == (int)eShopHeart.CASE2)
						{
							UserDataCtrl.Instance.AddHeart(84);
						}
						else if (buyIndex == (int)eShopHeart.CASE3)
						{
							UserDataCtrl.Instance.AddHeart(220);
						}
						else if (buyIndex == (int)eShopHeart.CASE4)
						{
							UserDataCtrl.Instance.AddHeart(480);
						}
						else if (buyIndex == (int)eShopHeart.CASE5)
						{
							UserDataCtrl.Instance.AddHeart(1040);
						}
						else if (buyIndex == (int)eShopHeart.CASE6)
						{
							UserDataCtrl.Instance.AddHeart(2250);
						}

						if (complete != null)
						{
							complete(null);
						}
					}

					// SET adds hearts locally (CASE1 gives 400), then refreshes user info and mail
					// from the server before completing.
					if (buyType == (int)eShopBasic.SET)
					{
						if (buyIndex == (int)eShopSet.CASE1)
						{
							UserDataCtrl.Instance.AddHeart(400);
						}
						else if (buyIndex == (int)eShopSet.CASE2)
						{
							UserDataCtrl.Instance.AddHeart(200);
						}
						else if (buyIndex == (int)eShopSet.CASE3)
						{
							UserDataCtrl.Instance.AddHeart(50);
						}

						requestRefreshUserData((obj)=> 
						{
							if (complete != null)
							{
								complete(null);
							}
						});

					}

					// ADS completes at once with no local change.
					if(buyType == (int)eShopBasic.ADS)
					{
						if(complete != null)
						{
							complete(null);
						}
					}

					// BEACH makes no local change; it refreshes user data and mail before
					// completing.
					if(buyType == (int)eShopBasic.BEACH)
					{
						requestRefreshUserData((obj)=> 
						{
							if (complete != null)
							{
								complete(null);
							}
						});

					}
				}
				else
				{
					//하트 충전 실패
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json);
	}

	//하트새는거 처리
	public override void requestBirdReward(System.Action<object> complete)
	{
		// complete(null) runs only on RESULT 0; this handler changes no local state.
		Send134 packet = new Send134();
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			D.Log(www.text);
			Response135 data = JsonUtility.Deserialize<Response135>(jsonSTR);

			if (data.isSuccess)
			{
				if (data.RESULT == 0)
				{
					//true면 완성

					if (complete != null)
					{
						complete(null);
					}
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}

	public override void requestAdsReward(int adsIndex, System.Action<object> complete)
	{
		// Same pattern as requestBirdReward, with the ad index sent in the packet.
		Send136 packet = new Send136( adsIndex );
		string json = packet.convertJson();

		client.onDone = ( www ) =>
		{
			string jsonSTR = www.text;
			D.Log( www.text );
			Response137 data = JsonUtility.Deserialize<Response137>( jsonSTR );

			if ( data.isSuccess )
			{
				if ( data.RESULT == 0 )
				{
					//true면 완성

					if ( complete != null )
					{
						complete( null );
					}
				}
			}
			else
			{
				onFaillMessage( packet.PROTOCOL, data.getStatusMessage() );
			}
		};
		client.RequestEncoding( json, false );
	}

	public override void requestAttendance(System.Action<object> complete)
	{
		Send140 packet = new Send140();
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			D.Log(www.text);
			Response141 data = JsonUtility.Deserialize<Response141>(jsonSTR);

			if (data.isSuccess)
			{
				//  0 = 출석, 1 = 이미 출석
				if (data.RESULT == 0)
				{
					// A new attendance stores ATTEND_COUNT, marks the day ENABLE and saves local
					// data. RESULT 1 only passes the count on, and other values end silently.
					LocalDataManager.Instance.AttendanceIndex = data.ATTEND_COUNT;
					LocalDataManager.Instance.IsChangeAttendDay = (int)eAttendState.ENABLE;
					LocalDataManager.Instance.SaveLocalData();

					if (complete != null)
					{
						complete(data.ATTEND_COUNT);
					}
				}
				else if (data.RESULT == 1)
				{
					//이미 출석한 상태
					if (complete != null)
					{
						complete(data.ATTEND_COUNT);
					}
				}
				else
				{
					//뭔가 실패함..........
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}

	public override void requestMOBIBetaUserAthentificate(string adid, int info, System.Action<object> complete)
	{
		// With info 0 the result gates the game: RESULT 0 completes, and any other result shows a
		// message and quits on click. With any other info the callback runs whatever RESULT is.
		Send142 packet = new Send142(adid, info);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response143 data = JsonUtility.Deserialize<Response143>(jsonSTR);

			if (data.isSuccess)
			{
				if (info == 0)
				{
					if (data.RESULT == 0)
					{
						if (complete != null)
						{
							complete(null);
						}
					}
					else if (info == 0)
					{
						MessageBoxCtrl.ShowMessage("베타 유저 인증에 실패하셨습니다.", () =>
						{
							Application.Quit();
						});
					}
				}
				else
				{
					if (complete != null)
					{
						complete(null);
					}

				}

			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}

	public override void requestProfileInfo(int usernum, System.Action<object> complete)
	{
		// Passes the whole Response145 to complete without touching local state.
		Send144 packet = new Send144(usernum);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response145 data = JsonUtility.Deserialize<Response145>(jsonSTR);

			if (data.isSuccess)
			{
				if (complete != null)
				{
					complete(data);
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}

	public override void requestAssignTodayComment(string comment, System.Action<object> complete)
	{
		// Passes the whole Response147 to complete.
		Send146 packet = new Send146(comment);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response147 data = JsonUtility.Deserialize<Response147>(jsonSTR);

			if (data.isSuccess)
			{
				if (complete != null)
				{
					complete(data);
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}

	public override void requestSendHeart(int friendUsernum, string message, System.Action<object> complete)
	{
		// RESULT 0 calls PaymentHeart(1) on the local user data before completing. RESULT 1 shows
		// PROFILE_012 and gives no callback.
		Send148 packet = new Send148(friendUsernum, message);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response149 data = JsonUtility.Deserialize<Response149>(jsonSTR);

			if (data.isSuccess)
			{
				if (data.RESULT == 0)
				{
					UserDataCtrl.Instance.PaymentHeart(1);

					if (complete != null)
					{
						complete(data);
					}
				}
				else if (data.RESULT == 1)
				{
					MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("PROFILE_012"));
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}

	public override void requestTodayRecommendLevel(System.Action<object> complete)
	{
		// Passes the whole Response151 to complete.
		Send150 packet = new Send150();
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response151 data = JsonUtility.Deserialize<Response151>(jsonSTR);

			if (data.isSuccess)
			{
				if (complete != null)
				{
					complete(data);
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}

	public override void requestEventList(System.Action<object> complete)
	{
		// Passes the whole Response153 to complete.
		Send152 packet = new Send152();
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response153 data = JsonUtility.Deserialize<Response153>(jsonSTR);

			if (data.isSuccess)
			{
				if (complete != null)
				{
					complete(data);
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}

	public override void requestCouponReward(string serialNum, System.Action<object> complete)
	{
		// RESULT 0 shows COUPON_005 and completes. RESULT 1 shows COUPON_006, and any other value
		// shows COUPON_004; neither of those calls complete.
		Send154 packet = new Send154(serialNum);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response155 data = JsonUtility.Deserialize<Response155>(jsonSTR);

			if (data.isSuccess)
			{
				if (data.RESULT == 0)
				{
					MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("COUPON_005"));
					if (complete != null)
					{
						complete(null);
					}
				}
				else if (data.RESULT == 1)
				{
					MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("COUPON_006"));
				}
				else
				{
					MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("COUPON_004"));
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}

	public override void requestRecommenderReward(string nickname, System.Action<object> complete)
	{
		// Only RESULT 0 calls complete. The other results only show a message box.
		Send156 packet = new Send156(nickname);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response157 data = JsonUtility.Deserialize<Response157>(jsonSTR);

			if (data.isSuccess)
			{
				if (data.RESULT == 0)
				{
					MessageBoxCtrl.ShowMessage("ありがとうございました！\n「プレゼント」の「運営から」\nメニューでご確認ください！");
					if (complete != null)
					{
						complete(null);
					}
				}
				else if (data.RESULT == 1)
				{
					MessageBoxCtrl.ShowMessage("1日5回は勧誘補償が可能です。");
				}
				else
				{
					MessageBoxCtrl.ShowMessage("失敗");
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}

	public override void requestChallengeList(System.Action<object> complete)
	{
		// Stores MISSION in UserDataCtrl, then completes with null.
		Send158 packet = new Send158();
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response159 data = JsonUtility.Deserialize<Response159>(jsonSTR);

			if (data.isSuccess)
			{
				UserDataCtrl.Instance.SetChallengeList(data.MISSION);
				
				if (complete != null)
				{
					complete(null);
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}
	
	public override void requestChallengeDelete(int challengeKey, System.Action<object> complete)
	{
		// Completes on any successful reply, whatever RESULT holds.
		Send160 packet = new Send160(challengeKey);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response161 data = JsonUtility.Deserialize<Response161>(jsonSTR);

			if (data.isSuccess)
			{
				if (complete != null)
				{
					complete(null);
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}

	public override void requestChallengeReward(int challengeKey, System.Action<object> complete)
	{
		Send162 packet = new Send162(challengeKey);
		string json = packet.convertJson();

		client.onDone = (www) =>
		{
			string jsonSTR = www.text;
			Response163 data = JsonUtility.Deserialize<Response163>(jsonSTR);

			if (data.isSuccess)
			{
				// 보상을받자
				new Reward() { _rewardType = data.REWARD_TYPE , _index = data.INDEX , _count = data.COUNT }.ShowGUI( true );
				if (complete != null)
				{
					complete(null);
				}
			}
			else
			{
				onFaillMessage(packet.PROTOCOL, data.getStatusMessage());
			}
		};
		client.RequestEncoding(json, false);
	}

	/// <summary>
	/// Returns padded review titles and CLEAR_TROPY. Each title is padded to 23 characters, or gets
	/// 3 trailing spaces when already at least 23 long.
	/// </summary>
	public override void requestReviewList(int mapKey, System.Action<object, int> complete)
	{
		Send164 packet = new Send164( mapKey );
		string json = packet.convertJson();

		client.onDone = ( www ) =>
		{
			string jsonSTR = www.text;
			Response165 data = JsonUtility.Deserialize<Response165>( jsonSTR );

			if ( data.isSuccess )
			{
				List<string> titles = new List<string>();

				for(int i=0;i<data.REVIEW.Length;i++)
				{
					string title = data.REVIEW[i].TITLE;
					// For example, a 10-character title gets 13 spaces and becomes 23 long. A 23-
					// or 25-character title has padding 0 or -2, which becomes 3, so the result is
					// 26 or 28 long.
					int padding = 23 - title.Length;

					if (padding <= 0)
						padding = 3;

					title = title.PadRight(title.Length + padding);
					titles.Add(title);
				}

				if ( complete != null )
				{
					complete( titles , data.CLEAR_TROPY);
				}
			}
			else
			{
				onFaillMessage( packet.PROTOCOL , data.getStatusMessage() );
			}
		};
		client.RequestEncoding( json , false );
	}

	public override void requestSetNationInfo(string nationCode, System.Action<object> complete)
	{
		Send166 packet = new Send166( nationCode );
		string json = packet.convertJson();

		client.onDone = ( www ) =>
		{
			string jsonSTR = www.text;
			Response167 data = JsonUtility.Deserialize<Response167>( jsonSTR );

			if ( data.isSuccess )
			{
				// Only on RESULT 0 is the nation code stored in both GameManager and UserDataCtrl
				// before completing.
				if(data.RESULT == 0)
				{
					GameManager.Instance.SetNation( nationCode );
					UserDataCtrl.Instance.setNationCode( nationCode );
					if ( complete != null )
					{
						complete( null );
					}
				}
			}
			else
			{
				onFaillMessage( packet.PROTOCOL , data.getStatusMessage() );
			}
		};
		client.RequestEncoding( json , false );
	}

	public override void requestGetUserTrophyInfo(System.Action<object> complete)
	{
		Send168 packet = new Send168();
		string json = packet.convertJson();

		client.onDone = ( www ) =>
		{
			string jsonSTR = www.text;
			Response169 data = JsonUtility.Deserialize<Response169>( jsonSTR );

			if ( data.isSuccess )
			{
				// Hands the reply to the TrophySceneCtrl instance, so that scene controller must
				// exist when the reply arrives.
				SceneCtrl<TrophySceneCtrl>.Instance.SetData(data);

				if ( complete != null )
				{
					complete( null );
				}
			}
			else
			{
				onFaillMessage( packet.PROTOCOL , data.getStatusMessage() );
			}
		};
		client.RequestEncoding( json , false );
	}

	public override void requestGetNationTrophyInfo(System.Action<object> complete)
	{
		Send170 packet = new Send170();
		string json = packet.convertJson();

		client.onDone = ( www ) =>
		{
			string jsonSTR = www.text;
			Response171 data = JsonUtility.Deserialize<Response171>( jsonSTR );

			if ( data.isSuccess )
			{
				// Same as the user trophy request, but with the nation-level Response171.
				SceneCtrl<TrophySceneCtrl>.Instance.SetData( data );

				if ( complete != null )
				{
					complete( null );
				}
			}
			else
			{
				onFaillMessage( packet.PROTOCOL , data.getStatusMessage() );
			}
		};
		client.RequestEncoding( json , false );
	}

	public override void requestZaldevikRewardPoint(string nickname, string phoneNumber, System.Action<object> complete)
	{
		// RESULT 0 completes after a message; RESULT 1 and other values only show a message.
		Send172 packet = new Send172(nickname, phoneNumber);
		string json = packet.convertJson();

		client.onDone = ( www ) =>
		{
			string jsonSTR = www.text;
			Response173 data = JsonUtility.Deserialize<Response173>( jsonSTR );

			if ( data.isSuccess )
			{
				if ( data.RESULT == 0)
				{
					MessageBoxCtrl.ShowMessage( "등록에 성공하셨어요." );

					if ( complete != null )
					{
						complete( null );
					}
				}
				else if(data.RESULT == 1)
				{
					MessageBoxCtrl.ShowMessage( "이미 등록된 번호에요." );
				}
				else
				{
					MessageBoxCtrl.ShowMessage( "등록실패" );
				}
			}
			else
			{
				onFaillMessage( packet.PROTOCOL , data.getStatusMessage() );
			}
		};
		client.RequestEncoding( json , false );
	}

	public override void requestGetTrophyWinnerArr(System.Action<object> complete)
	{
		Send174 packet = new Send174();
		string json = packet.convertJson();

		client.onDone = ( www ) =>
		{
			string jsonSTR = www.text;
			Response175 data = JsonUtility.Deserialize<Response175>( jsonSTR );

			if ( data.isSuccess )
			{
				// The ranking is passed on only when it has at least three entries; for example,
				// two entries make complete receive null.
				if (data.RANKING.Length >= 3)
				{
					if (complete != null)
					{
						complete(data.RANKING);
					}
				}
				else
				{
					if (complete != null)
					{
						complete(null);
					}
				}
			}
			else
			{
				onFaillMessage( packet.PROTOCOL , data.getStatusMessage() );
			}
		};
		client.RequestEncoding( json , false );
	}
	#endregion
}
