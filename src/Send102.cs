using System;
using UnityEngine;

//미고 보내기 
public class Send102 : BaseSend
{
	
	/// <summary>
	/// 회원 식별 코드
	/// </summary>
	public string USER_KEY;
	
	/// <summary>
	/// 계정 닉네임
	/// </summary>
	public string NICKNAME;
	
	/// <summary>
	/// 클라이언트 Type. 1 IOS, 2. AOS
	/// </summary>
	public int CLIENT;
	
	/// <summary>
	/// Unlike Send100, this sends the stored authentication code.
	/// </summary>
	public Send102(string nickname, EClientType clientType)
	{
		this.PROTOCOL = 102;
		this.AUTHENTICODE = UserDataCtrl.getAuthenticode();
		this.USER_KEY = UserDataCtrl.getUser_key();
		NICKNAME = nickname;
		// Sent as the integer value of EClientType.
		CLIENT = (int)clientType;
	}
	
	/// <summary>
	/// Serializes as Send102 so that NICKNAME and CLIENT are included.
	/// </summary>
	public override string convertJson()
	{
		return JsonUtility.Serialize<Send102>(this);
	}
}
