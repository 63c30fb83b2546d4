// Stand-in for the Facebook sign-in and wall-post service: no network. Signing in always
// succeeds here; a post is composed and written to the log, and the last one is kept.
using UnityEngine;

public class FacebookScript : MonoBehaviour
{
	public static bool isLogin;
	public static string lastPost;

	public static void Login() { isLogin = true; }
	public static void LogOut() { isLogin = false; }

	public static void PostWall_Ranking_Score(int iMainStage, int iSubStage, int iRanking, int iScore)
	{
		lastPost = "Stage " + iMainStage + "-" + iSubStage + " cleared with " + iScore + " points (ranking " + iRanking + ")";
		Debug.Log("Facebook post: " + lastPost);
	}
}
