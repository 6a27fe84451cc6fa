// Stand-in for the paint kit's UIEvents (kit not available here): clear-confirm dialog, clearing and stepping through pictures.
using System;
using UnityEngine;

public class UIEvents : MonoBehaviour
{
	public GameObject trashConfirmDialog;
	/// <summary>The dialog's yes button; any other button only closes the dialog.</summary>
	public GameObject clearYesButton;
	/// <summary>The kit's pictures; one is active at a time.</summary>
	public GameObject[] pictures = new GameObject[0];
	/// <summary>Whether each picture carries paint.</summary>
	public bool[] painted = new bool[0];
	public int current;

	public void ShowTrashConfirmDialog()
	{
		Fit();
		if (trashConfirmDialog != null)
			trashConfirmDialog.SetActive(true);
	}

	public void TrashConfirmDialogEvent(GameObject button)
	{
		if (button != null && button == clearYesButton)
		{
			Fit();
			if (painted.Length > 0)
				painted[current] = false;
			Debug.Log("Picture " + PictureName() + " cleared");
		}
		if (trashConfirmDialog != null)
			trashConfirmDialog.SetActive(false);
	}

	public void PreviousButtonClickEvent()
	{
		StepPicture(-1);
	}

	public void NextButtonClickEvent()
	{
		StepPicture(1);
	}

	/// <summary>Host input: paint on the current picture.</summary>
	public void Paint()
	{
		Fit();
		if (painted.Length > 0)
			painted[current] = true;
		Debug.Log("Painted on picture " + PictureName());
	}

	void StepPicture(int step)
	{
		Fit();
		int n = pictures == null ? 0 : pictures.Length;
		if (n == 0)
			return;
		current = ((current + step) % n + n) % n;
		for (int i = 0; i < n; i++)
			if (pictures[i] != null)
				pictures[i].SetActive(i == current);
		Debug.Log("Showing picture " + PictureName());
	}

	/// <summary>The kit finds its canvas by name: the active "PaintKit" with its dialog and pictures.</summary>
	void Fit()
	{
		GameObject kit = GameObject.Find("PaintKit");
		if (trashConfirmDialog == null && kit != null)
		{
			trashConfirmDialog = kit.transform.Find("TrashConfirmDialog").gameObject;
			clearYesButton = kit.transform.Find("TrashConfirmDialog/ClearYesButton").gameObject;
			Transform holder = kit.transform.Find("Pictures");
			pictures = new GameObject[holder.childCount];
			for (int i = 0; i < pictures.Length; i++)
				pictures[i] = holder.GetChild(i).gameObject;
			painted = new bool[0];
			current = 0;
		}
		int n = pictures == null ? 0 : pictures.Length;
		if (painted == null || painted.Length != n)
			Array.Resize(ref painted, n);
		if (current < 0 || current >= n)
			current = 0;
	}

	string PictureName()
	{
		return pictures != null && current >= 0 && current < pictures.Length && pictures[current] != null ? pictures[current].name : current.ToString();
	}
}
