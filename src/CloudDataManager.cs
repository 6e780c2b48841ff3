/*
 * Keeps one Parse "Data" object per player, found by its username field, and writes single values
 * onto it. CreateObject or RetrieveDataObject must have loaded that object before SaveData can
 * store anything; until then each SaveData call only starts a retrieval. Keys have dots turned
 * into underscores on both write and read, so GetData finds what SaveData stored.
 */
using UnityEngine;
using Parse;

public class CloudDataManager : Singleton<CloudDataManager>
{
    private Parse.ParseObject dataObject;
    private string cloudDataId;
    private bool isObjectFound;

	// Use this for initialization
	void Start ()
    {
       
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public string CloudDataId
    {
        get
        {
            // On first read the id is seeded with the Google Play username and then kept in
            // PlayerPrefs.
            if (!PlayerPrefs.HasKey("cloud_data_id"))
            {
                PlayerPrefs.SetString("cloud_data_id", Singleton<LeaderboardManager>.Instance.GetGooglePlayUsername());
            }
            cloudDataId = PlayerPrefs.GetString("cloud_data_id");
            return cloudDataId;                       
        }
        set
        {
            cloudDataId = value;
            PlayerPrefs.SetString("cloud_data_id", value);
        }
    }

    public void CreateObject()
    {
        ParseQuery<ParseObject> query = ParseObject.GetQuery("Data").WhereEqualTo("username", CloudDataId);
        query.FindAsync().ContinueWith(t =>
        {
            // With several matches the last one returned is kept.
            foreach (var data in t.Result)
            {
                isObjectFound = true;
                dataObject = data;
            }

            // No match yields a new object saved under this username.
            if (!isObjectFound)
            {
                dataObject = new ParseObject("Data");
                dataObject["username"] = CloudDataId;
                dataObject.SaveAsync();
            }
        });
    }

    public void RetrieveDataObject()
    {
        ParseQuery<ParseObject> query = ParseObject.GetQuery("Data").WhereEqualTo("username",CloudDataId);
        query.FindAsync().ContinueWith(t =>
        {
            foreach(var data in t.Result)
            {
                dataObject = data;
            }
        });
    }

    public void SaveData(string key, float value)
    {
        // Nothing is written for a player who is not logged in.
        if (!Singleton<LeaderboardManager>.Instance.IsLoggedIn2)
        {
            return;
        }

        // The value passed in this call is dropped; only later calls, after the retrieval
        // completes, reach the cloud.
        if (dataObject == null)
        {
            RetrieveDataObject();
            return;
        }
        key = key.Replace('.', '_');
        dataObject[key] = value;
        dataObject.SaveAsync();
    }

    public void SaveData(string key, int value)
    {
        if (!Singleton<LeaderboardManager>.Instance.IsLoggedIn2)
        {
            return;
        }

        if (dataObject == null)
        {
            RetrieveDataObject();
            return;
        }
        key = key.Replace('.', '_');
        dataObject[key] = value;
        dataObject.SaveAsync();
    }

    public void SaveData(string key, string value)
    {
        if (!Singleton<LeaderboardManager>.Instance.IsLoggedIn2)
        {
            return;
        }

        if (dataObject == null)
        {
            RetrieveDataObject();
            return;
        }
        key = key.Replace('.', '_');
        dataObject[key] = value;
        dataObject.SaveAsync();
    }

    public void SaveData(string key, bool value)
    {
        if (!Singleton<LeaderboardManager>.Instance.IsLoggedIn2)
        {
            return;
        }

        if (dataObject == null)
        {
            RetrieveDataObject();
            return;
        }
        key = key.Replace('.', '_');
        dataObject[key] = value;
        dataObject.SaveAsync();
    }

    public object GetData(string key)
    {
        key = key.Replace('.', '_');
        // Returns null when no object is loaded or the key was never stored.
        return dataObject != null && dataObject.ContainsKey(key) ? dataObject[key] : null;
    }

}
