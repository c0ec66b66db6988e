/// <summary>
/// A serializable holder for X and Y pan bounds; the constructor takes each axis's maximum before
/// its minimum, X first.
/// </summary>
[System.Serializable]
public struct PanLimit
{
    public float limitMaxX;
    public float limitMinX;
    public float limitMaxY;
    public float limitMinY;

    public PanLimit(float limitMaxX, float limitMinX, float limitMaxY, float limitMinY)
    {
        this.limitMaxX = limitMaxX;
        this.limitMinX = limitMinX;
        this.limitMaxY = limitMaxY;
        this.limitMinY = limitMinY;
    }
}
