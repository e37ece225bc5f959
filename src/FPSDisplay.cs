/*
 * Measures the frame rate over quarter-second windows and draws it as a white label in the
 * top-left corner of the screen.
 */
using UnityEngine;

namespace Pankapu
{
	public class FPSDisplay : MonoBehaviour
	{
		//正在描画的帧数
		int frameCount = 0;
		//累计的时间
		double dt = 0.0;
		//设定1s的帧数
		double fps = 0.0;
		//更新率
		double updateRate = 4.0;
		
		// Update is called once per frame
		void Update ()
		{
			frameCount++;
			dt += Time.deltaTime;
			// The window is subtracted rather than reset, so any overshoot carries over; for
			// example, 16 frames in 0.26 s give about 61.5 fps.
			if (dt > 1.0 / updateRate) {
				fps = frameCount / dt;
				frameCount = 0;
				dt -= 1.0 / updateRate;
			}
		}
		
		void OnGUI ()
		{
			int w = Screen.width, h = Screen.height;
			GUIStyle style = new GUIStyle ();
			
			//表示する領域
			Rect rect = new Rect (0, 0, w, h * 2 / 100);
			style.alignment = TextAnchor.UpperLeft;
			//文字のサイズを領域の2.0％にする
			style.fontSize = h * 2 / 100;
			//初回の色の明るさを決める
			style.normal.textColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			//表示するテキストの作成
			string text = string.Format ("{0:0.} fps", fps);
			//文字を描いていく
			GUI.Label (rect, text, style);
		}
	}
}
