/*
 * Serializable flag for one package id, created unpurchased and later set true.
 */
using System;

[Serializable]
public class PurchasedPackage
{
    public int PackageId { get; private set; }

    public bool IsPurchased { get; set; }

    public PurchasedPackage(int packageId)
    {
        PackageId = packageId;
        IsPurchased = false;
    }
}
