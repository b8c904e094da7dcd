/*
 * Serializes values into a byte buffer and reads them back, with integers in big-endian order and
 * byte arrays and strings prefixed by a 2-byte length. An instance either writes (parameterless
 * constructor) or reads (array constructor), never both, since each constructor creates only its
 * own side. Read methods must be called in the same order the values were written.
 */
using System;
using System.IO;
using System.Text;
using System.Net;

public class StreamBuffer  
{
    private MemoryStream mStream;
    //二进制编译器
    private BinaryWriter bWriter;
    //二进制解释器
    private  BinaryReader bReader;
	
    /// <summary>
    /// Write mode only: bReader stays null, so any Read call on this instance throws.
    /// </summary>
    public StreamBuffer()   
    {
        mStream = new MemoryStream();  //初始化流
        bWriter = new BinaryWriter(mStream);
    }

    //通过外部传递一个缓冲区进来。
    public StreamBuffer(byte[] _data)
    {
        //读取缓冲区中的数据
        mStream = new MemoryStream(_data);
        // Read mode only: bWriter stays null, so Write calls throw.
        bReader = new BinaryReader(mStream);
    }

    #region 基本数据类型

    /// <summary>
    /// 写入byte也就是C#中的char类型
    /// </summary>
    public void WriteByte(byte _value)
    {
        bWriter.Write(_value);
    }

    public void WriteBytes(byte[] _value)
    {
        // Layout is a 2-byte length, then the bytes; for example, three bytes take five bytes in
        // total.
        this.WriteShort((short)_value.Length);
        // Reverses the caller's array in place; ReadBytes reverses again, so a round trip restores
        // the original order.
        Array.Reverse(_value);

        bWriter.Write(_value);

    }


    public void WriteInt(int _value)
    {
        // On a little-endian host this swaps the bytes, so 1 is written as 00 00 00 01; the swap
        // undoes itself, which lets ReadInt reuse the same call.
        bWriter.Write(IPAddress.NetworkToHostOrder(_value));
    }

    /// <summary>
    /// 写入short
    /// </summary>
    public void WriteShort(short _value)
    {
        bWriter.Write(IPAddress.NetworkToHostOrder(_value));
    }

    /// <summary>
    /// 写入long
    /// </summary>
    public void WriteLong(long _value)
    {
        bWriter.Write(IPAddress.NetworkToHostOrder(_value));
    }

    /// <summary>
    /// 写入bool
    /// </summary>
    public void WriteBool(bool _value)
    {
        bWriter.Write(_value);
    }

    /// <summary>
    /// 写入string
    /// </summary>
    public void WriteUTFString(string _value)
    {
        WriteBytes(Encoding.UTF8.GetBytes(_value));
    }

    #endregion 

    #region 读取数据
    /// <summary>
    /// 读取byte
    /// </summary>
    public byte ReadByte()
    {
        return bReader.ReadByte();
    }

    /// <summary>
    /// 读取bytes
    /// </summary>
    public byte[] ReadBytes()
    {
        short length = this.ReadShort();
        byte[] value = bReader.ReadBytes(length);
        Array.Reverse(value);
        return value;
    }

    public int ReadInt()
    {
        return IPAddress.NetworkToHostOrder(bReader.ReadInt32());
    }


    public short ReadShort()
    {
        return IPAddress.NetworkToHostOrder(bReader.ReadInt16());
    }

    public long ReadLong()
    {
        return IPAddress.NetworkToHostOrder(bReader.ReadInt64());
    }


    public string ReadUTFString()
    {
        byte[] value = this.ReadBytes();
        return Encoding.UTF8.GetString(value);
    }

	public byte[] ToArray ()
	{	
		mStream.Flush ();
		// Returns the whole stream contents whatever the current position.
		return mStream.ToArray ();
	}

	/// <summary>
	/// Closes and nulls everything, so any later call on this instance throws.
	/// </summary>
	public void Close ()
	{
		if (mStream != null) 
        {
			mStream.Close ();
			mStream = null;
		}
		
		if (bWriter != null) 
        {
			bWriter.Close ();
			bWriter = null;
		}
		
		if (bReader != null) 
        {
			bReader.Close ();
			bReader = null;
		}
	}
    #endregion
}
