using UnityEngine;

public class PlaySe : MonoBehaviour {
    private CriAtomSource criAtomSource;

    /// <summary>
    /// 効果音の種類
    /// </summary>
    public enum SeType
    {
        /// <summary>
        /// 否定
        /// </summary>
        negative = 0,
        /// <summary>
        /// 肯定
        /// </summary>
        positive = 1,
    }

    /// <summary>
    /// 起動時
    /// </summary>
    void Start () {
        // PlayClickSe relies on this component, so it must not be called before Start has run.
        this.criAtomSource = GetComponent<CriAtomSource>();
    }

    /// <summary>
    /// 効果音を鳴らします
    /// </summary>
    /// <param name="seType">Se type.</param>
    public void PlayClickSe(int seType)
    {
        // The int comes in as a raw value so it can be bound to UI events. Values other than 0 and
        // 1 fall to default and play nothing.
        switch ((SeType)seType)
        {
            case SeType.negative:
                // Negative maps to cue 0 and positive to cue 1 on this source.
                this.criAtomSource.Play(0);
                break;

            case SeType.positive:
                this.criAtomSource.Play(1);
                break;

            default:
                break;
        }
    }
}
