/*
 * Holds one SQLite connection to a file under persistentDataPath. BasicQuery and ExecuteSQL open
 * DR.db on first use. When that file did not exist yet, it is filled from StreamingAssets/DR.sql.
 */
using UnityEngine;
using System.Data;
using System.IO;
using Mono.Data.SqliteClient;

public class Database : MonoBehaviour {

	public IDataReader windowReader;
	public IDataReader carReader;

	/// <summary>
	/// Null means closed; CloseDB resets it, so the next query reopens DR.db whatever name was
	/// opened before.
	/// </summary>
	SqliteConnection mConnection;

	//Abre o banco em persistentDataPath; na primeira vez, cria a partir de StreamingAssets/DR.sql.
	public void OpenDB(string name){
		string path = Application.persistentDataPath + "/" + name;
		bool firstOpen = !File.Exists(path);

		mConnection = new SqliteConnection("URI=file:" + path);
		mConnection.Open();

		if(firstOpen){
			// firstOpen was measured before Open, which creates the file; mConnection is already
			// set here, so ExecuteSQL does not reopen.
			ExecuteSQL(File.ReadAllText(Application.streamingAssetsPath + "/DR.sql"));
		}
	}

	public void CloseDB(){
		mConnection.Close();
		mConnection = null;
	}

	public IDataReader BasicQuery(string sql){
		if(mConnection == null){
			OpenDB("DR.db");
		}

		IDbCommand dbCmd = mConnection.CreateCommand();
		dbCmd.CommandText = sql;
		return dbCmd.ExecuteReader();
	}

	public void ExecuteSQL(string sql){
		if(mConnection == null){
			OpenDB("DR.db");
		}

		IDbCommand dbCmd = mConnection.CreateCommand();
		dbCmd.CommandText = sql;
		dbCmd.ExecuteNonQuery();
	}
}
