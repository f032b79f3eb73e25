/*
 * On click, sends the message named by method to the receiver object.
 */
using UnityEngine;

public class GenericClick : MonoBehaviour {

	public GameObject receiver;
	public string method = string.Empty;

	void OnClick() {
		receiver.SendMessage(method);
	}
}
