/*
 * Callbacks for an option window's arrows, back and close buttons, four items' clicks and changes,
 * and flicks.
 */
using UnityEngine;

public interface OptionWindowListener {
	void OnClickArrowLeft();
	void OnClickArrowRight();
	void OnClickBack();
	void OnClickClose();
	void OnClickItem0();
	void OnClickItem1();
	void OnClickItem2();
	void OnClickItem3();
	void OnChangeItem0();
	void OnChangeItem1();
	void OnChangeItem2();
	void OnChangeItem3();
	void OnFlick(GameObject objFrom,int direction);
}
