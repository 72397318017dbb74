/*
 * Tries out saving and querying records on the NCMB backend. OnClickBtnNiftyTestFunc saves one
 * message object and appends the outcome to the given Text. SaveDataFunc starts LoopSaveDataFunc,
 * which saves a sample record that the logged-in user can read and write, and waits for each save
 * to end. GetDataFunc looks up those records by number and logs them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NCMB;
using UnityEngine.UI;

public class DornelorNCMBMTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	public void OnClickBtnNiftyTestFunc(Text text){
		text.text = "OnClickBtnNiftyTestFunc";

		NCMBObject testClass = new NCMBObject("TestClass");
		testClass["message"] = "Hello, NCMB!";

		// The result is appended to the text rather than replacing it, so the header line set
		// above stays.
		testClass.SaveAsync((NCMBException e) => {
			//処理に失敗した場合の処理
			if (e != null) {
				//エラー処理
				text.text += "保存に失敗しました。\n ErrorCode : " + e.ErrorMessage + "\n";
				Debug.Log("保存に失敗: " + e.ErrorMessage);
			} else {
				//成功時の処理
				text.text += "保存に成功しました。\n objectId : " + testClass.ObjectId + "\n";
				Debug.Log("保存に成功");
			}
		});
	}

	public void SaveDataFunc(){
		// A loop bound of 1 starts exactly one coroutine, with num 0.
		for(int i = 0; i < 1; i++){
			StartCoroutine(LoopSaveDataFunc(i));
		}
	}

	private IEnumerator LoopSaveDataFunc(int num){
		yield return null;

		int cnt = 0;

		// With cnt starting at 0 and a bound of 1, one record is saved, with nurie_num 1.
		while(cnt < 1){
			if(NCMBUser.CurrentUser == null){
				yield break;
			}

			Debug.Log("LoopSaveDataFunc num : " + num);

			string loginUserId = NCMBUser.CurrentUser.UserName;

			NCMBObject testClass = new NCMBObject("aclTest2");

			// The ACL lists only the current user, for both read and write.
			NCMBACL acl = new NCMBACL();
			acl.SetWriteAccess(NCMBUser.CurrentUser.ObjectId, true);
			acl.SetReadAccess(NCMBUser.CurrentUser.ObjectId, true);
			testClass.ACL = acl;

			string nuriDataStr = "";

			// Builds "0,1,...,14," with a comma after every number, the last one included.
			for(int j = 0; j < 15; j++){
				nuriDataStr += j + ",";
			}

			int nuriNum = cnt + 1;

			testClass["nurie_blockData"] = nuriDataStr;
			testClass["nurie_num"] = nuriNum;
			// Random.Range with int bounds excludes the upper one, so nurie_clear is 0 or 1 and
			// nurie_playState is 0, 1 or 2.
			testClass["nurie_clear"] = Random.Range(0, 2);
			testClass["nurie_playState"] = Random.Range(0, 3);

			bool isSaveEnd = false;

			testClass.SaveAsync((NCMBException e) => {
				//処理に失敗した場合の処理
				if (e != null) {
					//エラー処理
					Debug.Log("保存に失敗: " + e.ErrorMessage);
				} else {
					Debug.Log("保存に成功" + nuriNum);
				}
				// The flag is set on failure too, so the loop below ends whatever the result.
				isSaveEnd = true;
			});

			while(isSaveEnd == false){
				Debug.Log(testClass["nurie_num"]);
				yield return null;
			}

			cnt++;				
		}
	}

	//保存したデータを取得する
	public void GetDataFunc(){
		// Needs a logged-in user, because CurrentUser is read here with no null check.
		string loginUserId = NCMBUser.CurrentUser.ObjectId;
		Debug.Log("NCMBUser.CurrentUser.ObjectId : " + NCMBUser.CurrentUser.ObjectId);

		//aclTest2クラスのデータで検索する用意 
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("aclTest2");
		query.WhereEqualTo("nurie_num", 1);

		//検索
		query.FindAsync((List<NCMBObject> objList, NCMBException e) => {

			if (e != null) {
				//検索失敗時の処理 
				Debug.LogWarning("e.Message:" + e.Message);
			} else {
				//検索成功時の処理 
				Debug.Log("objList.Count:" + objList.Count);
				foreach (NCMBObject obj in objList) {
					Debug.Log("objectId:" + obj.ObjectId);
					Debug.Log("obj[nurie_num]:" + obj["nurie_num"]);
					Debug.Log("obj[nurie_playState]:" + obj["nurie_playState"]);
				}
			}
		});
	}
}
