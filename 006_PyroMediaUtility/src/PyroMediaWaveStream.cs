using System;
using System.IO;

namespace PyroMediaWaveStream
{
/// <summary>
/// Writes a PCM RIFF/WAVE file of 16-bit samples. The header sizes are written as zero and filled in
/// by Dispose, which may be called more than once.
/// </summary>
public class WaveStreamWriter: IDisposable
{
 BinaryWriter writer;
 uint dataBytes;

 public WaveStreamWriter(string path,int sampleRate,int channels,int bitsPerSample)
 {
  writer=new BinaryWriter(new FileStream(path,FileMode.Create,FileAccess.Write));
  short blockAlign=(short)(channels*(bitsPerSample/8));
  writer.Write(new char[]{'R','I','F','F'});writer.Write((uint)0);
  writer.Write(new char[]{'W','A','V','E','f','m','t',' '});writer.Write((uint)16);
  writer.Write((short)1);//PCM
  writer.Write((short)channels);
  writer.Write(sampleRate);
  writer.Write(sampleRate*blockAlign);
  writer.Write(blockAlign);
  writer.Write((short)bitsPerSample);
  writer.Write(new char[]{'d','a','t','a'});writer.Write((uint)0);
 }

 public void Write(short[] buffer,int offset,int count)
 {
  for(int i=offset;i<offset+count;i++){writer.Write(buffer[i]);}
  dataBytes+=(uint)(count*2);
 }

 public void Write(short[] buffer,int count)
 {
  Write(buffer,0,count);
 }

 public void Dispose()
 {
  if(writer==null){return;}
  writer.Seek(4,SeekOrigin.Begin);writer.Write(36+dataBytes);
  writer.Seek(40,SeekOrigin.Begin);writer.Write(dataBytes);
  writer.Close();
  writer=null;
 }
}

/// <summary>
/// Reads the 16-bit samples of a PCM RIFF/WAVE file. The fmt and data chunks are found among any
/// others (ffmpeg puts a LIST chunk before the data).
/// </summary>
public class WaveStreamReader: IDisposable
{
 BinaryReader reader;
 long dataEnd;

 public short Channels;
 public short BitsPerSample;
 public int SamplingFrequency;
 /// <summary>Bytes of sample data.</summary>
 public long Length;

 public WaveStreamReader(string path)
 {
  reader=new BinaryReader(new FileStream(path,FileMode.Open,FileAccess.Read,FileShare.Read));
  if(new string(reader.ReadChars(4))!="RIFF"){Dispose();throw new Exception("not a RIFF file!");}
  reader.ReadUInt32();
  if(new string(reader.ReadChars(4))!="WAVE"){Dispose();throw new Exception("not a WAVE file!");}
  while(reader.BaseStream.Position+8<=reader.BaseStream.Length)
  {
   string id=new string(reader.ReadChars(4));
   long size=reader.ReadUInt32();
   long next=reader.BaseStream.Position+size+(size&1);//chunks are word aligned
   if(id=="fmt ")
   {
    reader.ReadInt16();
    Channels=reader.ReadInt16();
    SamplingFrequency=reader.ReadInt32();
    reader.ReadInt32();
    reader.ReadInt16();
    BitsPerSample=reader.ReadInt16();
   }
   else if(id=="data")
   {
    Length=Math.Min(size,reader.BaseStream.Length-reader.BaseStream.Position);
    dataEnd=reader.BaseStream.Position+Length;
    return;
   }
   reader.BaseStream.Position=next;
  }
  Dispose();
  throw new Exception("data chunk not found!");
 }

 /// <summary>
 /// Reads up to count samples into buffer from offset; returns how many were read. Past the end of
 /// the data the rest of the buffer is left as it was.
 /// </summary>
 public int Read(short[] buffer,int offset,int count)
 {
  int n=(int)Math.Min(count,(dataEnd-reader.BaseStream.Position)/2);
  for(int i=0;i<n;i++){buffer[offset+i]=reader.ReadInt16();}
  return n;
 }

 public void Dispose()
 {
  if(reader!=null){reader.Close();reader=null;}
 }
}
}
