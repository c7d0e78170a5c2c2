/*
 * Plays a sprite-sheet animation on a material copy made in Init, so other renderers are
 * unaffected, by shifting the texture offset along x one frame width (scale.x) per frame.
 */
using UnityEngine;

public class FrameAnimation : BehaviourEx
{
	public int frameCount;
	public float duration;
	public Renderer _renderer;

	Vector2 _startOffset;
	Vector2 _scale;
	float _timer;
	int _curFrame;

	public override void Init(BehaviourExPool pool)
	{
		base.Init(pool);
		Material mat = new Material(_renderer.sharedMaterial);
		_renderer.sharedMaterial = mat;
		_startOffset = mat.mainTextureOffset;
		_scale = mat.mainTextureScale;
		mat.mainTextureScale = _scale;
	}
	
	protected override void LocalUpdate (float deltaTime)
	{
		_timer += deltaTime;
		if (_timer > duration)
		{
			// Several frames may pass in one update: duration 0.1 and timer 0.25 give f 2, leaving
			// 0.05 carried over.
			int f = Mathf.FloorToInt(_timer / duration);
			_curFrame = (_curFrame + f) % frameCount;
			_timer -= f * duration;
			
			Material mat = _renderer.sharedMaterial;
			mat.mainTextureOffset = _startOffset + Vector2.right * (_scale.x * _curFrame);
		}
	}
}
