/*
 * On each month change, writes the current money into the previous month's slot: month 1 fills
 * index 11 and month 3 fills index 1.
 */
using UnityEngine;

public class InfoManager : MonoBehaviour
{
	public int[] globalMonthByMonthMoney = new int[12];

	void Awake ()
	{
		CylerexActivity.addListener ("timerEventMonthChange", saveMonthInfo);
	}

	public void saveMonthInfo (CylerexEvent e)
	{
		int index = TimerManager.month - 1;
		if (index < 1) {
			index = 12;
		}
		globalMonthByMonthMoney [index - 1] = MainGame.globalMoney;
	}
		
}
