/// <summary>
/// Holds one zero-based board cell as a byte row and column. Bytes are ample for boards of at most
/// 20 by 20.
/// </summary>
struct Coordinates
{
    private byte row;
    private byte col;

    public byte Row
    {
        get { return this.row; }
        set { this.row = value; }
    }
    public byte Col
    {
        get { return this.col; }
        set { this.col = value; }
    }
    public Coordinates(byte row, byte col)
    {
        this.row = row;
        this.col = col;
    }
}
