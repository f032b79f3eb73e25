using UnityEngine;

/// <summary>
/// Class for populating player's profile images in the friend grid and such
/// </summary>
public class PlayerAccount {
	
	public string Name { get; private set; }
	public string FacebookId { get; private set; }
	public Texture2D image {get; private set; }
	public int LastPlaytime {get; private set; }
	
	public PlayerAccount(string name, string fbid) {
		Name = name;
		FacebookId = fbid.TrimStart("fb:".ToCharArray());
		LastPlaytime = 0;
	}
	
	public void SetName(string name) {
		Name = name;
	}
	
	public void SetFacebookId(string fbid) {
		FacebookId = fbid;
	}
	
    public void SetImage(Texture2D img) {
        this.image = img;
    }

    public void SetLastPlayTime(int last) {
        LastPlaytime = last;
    }
};
