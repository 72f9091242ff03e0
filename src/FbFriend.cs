/*
 * Data holder for one Facebook friend's id, names, install flag and picture.
 */
using UnityEngine;
using Facebook;

public class FbFriend  {

	public string id;
	public string first_name;
	public string last_name;
	public string installed;
	public string pic_url;
	public Texture2D pic;
}
