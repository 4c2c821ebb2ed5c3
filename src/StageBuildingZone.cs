using UnityEngine;
using DG.Tweening;

public class StageBuildingZone : MonoBehaviour {

	public GameObject hammer;
	public GameObject pickaxe;
	public GameObject saw;

	// Audio, one loop shared by all zones, and the number of zones enabled.
	private static AudioSource audio_construction;
	private static int enabled_zones = 0;

	private void OnEnable() {
		// The first zone enabled again restarts the loop that the last one stopped. A new loop
		// starts in Start.
		if (enabled_zones++ == 0 && audio_construction != null) {
			audio_construction.Play();
		}
	}

	// Use this for initialization
	private void Start () {
		// Skipping a second start keeps one shared construction loop playing however many zones
		// are active.
		if (!SoundManager.instance.IsPlayingFx("construction-set")) {
			audio_construction = SoundManager.instance.PlayFx("construction-set", true);
		}

		// Hammer animation.
		hammer.transform.localRotation = Quaternion.Euler(0, 0, -66);
		// The sequence ends at -66, where the hammer starts, so each loop restarts without a jump.
		// One cycle lasts 1.46 s.
		Sequence seq0 = DOTween.Sequence();
		seq0.Append(hammer.transform.DOLocalRotate(new Vector3(0f, 0f, -30f), 0.16f)
			.SetEase(Ease.OutQuint));
		seq0.Append(hammer.transform.DOLocalRotate(new Vector3(0f, 0f, -66f), 0.16f)
			.SetEase(Ease.OutCubic));
		seq0.Append(hammer.transform.DOLocalRotate(new Vector3(0f, 0f, -30f), 0.2f)
			.SetEase(Ease.OutQuint));
		seq0.AppendInterval(0.03f);
		seq0.Append(hammer.transform.DOLocalRotate(new Vector3(0f, 0f, -66f), 0.16f)
			.SetEase(Ease.OutCubic));
		seq0.Append(hammer.transform.DOLocalRotate(new Vector3(0f, 0f, -30f), 0.2f)
			.SetEase(Ease.OutQuint));
		seq0.AppendInterval(0.03f);
		seq0.Append(hammer.transform.DOLocalRotate(new Vector3(0f, 0f, -66f), 0.16f)
			.SetEase(Ease.OutCubic));
		seq0.AppendInterval(0.36f);
		seq0.SetLoops(-1);

		// Pickaxe animation.
		pickaxe.transform.localRotation = Quaternion.Euler(0, 0, 0);
		Sequence seq1 = DOTween.Sequence();
		seq1.Append(pickaxe.transform.DOLocalRotate(new Vector3(0f, 0f, -60f), 0.4f)
			.SetEase(Ease.OutCubic));
		seq1.AppendInterval(0.16f);
		seq1.Append(pickaxe.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.26f)
			.SetEase(Ease.OutBounce));
		seq1.AppendInterval(0.4f);
		seq1.SetLoops(-1);

		// Saw animation
		Vector3 pos = saw.transform.localPosition;
		// Offsets are from the position read once above, so each 1 s cycle returns exactly there.
		Sequence seq2 = DOTween.Sequence();
		seq2.Append(saw.transform.DOLocalMove(pos + new Vector3(-21f, -16.5f, 0), 0.5f)
			.SetEase(Ease.InCubic));
		seq2.Append(saw.transform.DOLocalMove(pos + new Vector3(0, 0, 0), 0.5f)
			.SetEase(Ease.InCubic));
		seq2.SetLoops(-1);
	}

	private void OnDisable() {
		// Only the last zone disabled stops the shared loop.
		if (--enabled_zones == 0 && audio_construction != null) {
			audio_construction.Stop();
		}
	}
}
