using System;

/**
 * 국가별 승전보 가져오기
 * 

PROTOCOL : 171/[0,1] PROTOCOL CODE 33/Message Type 0: Error, 1:Success
PROTOCOL_151 : RANKING
   PROTOCOL_151 : -INSIDE : NARA 	//국가 코드
   PROTOCOL_151 : -INSIDE : TROPY_COUNT	//트로피의 수
   
Example : 
{ "PROTOCOL": 171, "STATUS": 0,
"RANKING": [
	{"NARA": "KO", "TROPY_COUNT": 51},
	{"NARA": "en", "TROPY_COUNT": 36},
	{"NARA": "CN", "TROPY_COUNT": 16},
	{"NARA": "Ja", "TROPY_COUNT": 3}]
}
 */

public class Response171 : BaseResponse
{
    /// <summary>
    /// Trophy totals by country.
    /// </summary>
    public NationTrophy[] RANKING;
}
public class NationTrophy
{
    public string NARA;
    
    /// <summary>
    /// 나라별 트로피 합
    /// </summary>
    public int TROPY_COUNT;
    /// <summary>
    /// Win and lose totals for the country.
    /// </summary>
    public int SUCCESS_COUNT;
    public int FAIL_COUNT;
}
