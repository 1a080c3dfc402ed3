/*
 * Fades world-space particles along with the UI. It multiplies the alpha of every CanvasGroup
 * above this object, and each LateUpdate it rewrites the start color of all live particles to the
 * system's start color with that alpha. Canvas events refresh the cached alpha, so the per-frame
 * loop reads a stored value instead of walking the hierarchy. ExecuteInEditMode makes it run in
 * the editor as well.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class ParticleGraphicTuning : UIBehaviour {

	private	ParticleSystem.Particle[]	particles;
	private ParticleSystem particleSystem;
	private Renderer renderer;
	private float	canvasGroupAlpha = 1f;

	/// <summary>
	/// Product of all ancestor group alphas: groups at 0.5 and 0.4 give 0.2, and with no groups it
	/// stays 1.
	/// </summary>
	void UpdateCanvasGroupAlpha() {
		canvasGroupAlpha = 1f;
		foreach(var canvasGroup in GetComponentsInParent<CanvasGroup>()) {
			canvasGroupAlpha *= canvasGroup.alpha;
		}
	}

	protected override void Start () {
		base.Start();
		particleSystem = GetComponent<ParticleSystem>();
		renderer = GetComponent<Renderer>();
		OnCanvasGroupChanged();
	}

	void LateUpdate () {
		if(particleSystem == null || renderer == null)
			return;
		// The buffer only grows, reallocating when maxParticles exceeds its length, so it is not
		// rebuilt every frame.
		if(particles == null || particles.Length < particleSystem.maxParticles) {
			particles = new ParticleSystem.Particle[particleSystem.maxParticles];
		}
		Color color = particleSystem.startColor;
		// The canvas alpha replaces the start color's own alpha rather than scaling it.
		color.a = canvasGroupAlpha;
		particleSystem.GetParticles(particles);
		for(int i = 0;i < particleSystem.particleCount; ++ i) {
			particles[i].startColor = color;
		}
		particleSystem.SetParticles(particles, particleSystem.particleCount);
	}

	protected override void OnCanvasGroupChanged() {
		base.OnCanvasGroupChanged();
		UpdateCanvasGroupAlpha();
	}

	protected override void OnCanvasHierarchyChanged() {
		base.OnCanvasHierarchyChanged();
		UpdateCanvasGroupAlpha();
	}
}
