using System;

/**
 * * 프로파일 사진 변경하기
 * 
 PROTOCOL : 133/[0,1]				//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
PROTOCOL_133 : RESULT				//결과
PROTOCOL_133 : PROFIL_URL
 */
public class Response133:BaseResponse
{
	public int RESULT;

	/// <summary>
	/// New profile image URL.
	/// </summary>
	public String PROFIL_URL;
}
