using System;
using UnityEngine;

/// <summary>
/// 버저 체크
/// </summary>
public class Send100 : BaseSend
{
	/// <summary>
	/// 회원 식별 코드
	/// </summary>
	public string USER_KEY;

	/// <summary>
	/// 클라이언트 Type. 8 웹
	/// </summary>
	public int CLIENT;

	/// <summary>
	/// 위시메이커 버전
	/// </summary>
	public int APP_VERSION;

	/// <summary>
	/// 푸시 토큰 ID
	/// </summary>
	public string PUSH_TOKEN;
	/// <summary>
	/// The version check sends "0" as AUTHENTICODE because no code has been issued yet.
	/// </summary>
	public Send100(int appVersion)
	{
		this.PROTOCOL = 100;
		this.AUTHENTICODE = "0";
		this.USER_KEY = UserDataCtrl.getUser_key();
		this.CLIENT = 8;
		this.PUSH_TOKEN = UserDataCtrl.getRegisterID();
		this.APP_VERSION = appVersion;
	}
	
	/// <summary>
	/// Serializes as Send100 so that the fields of this subclass are included.
	/// </summary>
	public override string convertJson()
	{
		return JsonUtility.Serialize<Send100>(this);
	}
}
