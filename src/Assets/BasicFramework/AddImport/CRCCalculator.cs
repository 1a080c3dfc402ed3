using UnityEngine;

/// <summary>
/// CRC16計算クラス（HealthCheckPackageが参照するコンポーネント）
/// </summary>
public class CRCCalculator : MonoBehaviour
{
}
