using System;
using MelveVex;

namespace PyroMediaUtility
{
public partial class Media
{
 /// <summary>
 /// Writes a mono 16-bit 44.1 kHz wave of SMPTE linear timecode at 25 or 30 fps: 80-bit frames in
 /// biphase mark code (a level change at every bit start, one more in the middle of a 1), each
 /// ending with the sync word. The wave starts at the frame that holds milliSecStart (at 30 fps, where
 /// frames start between milliseconds, up to 1 ms before it) and ends with the frame that holds
 /// milliSecStart+milliSecLen+1. ltcRemoveSamples receives the whole milliseconds from the wave's start
 /// to milliSecStart, which Merge1ChWaves skips, so that the merged track's timecode starts at
 /// milliSecStart. showProgress shows the progress window while it writes.
 /// </summary>
 bool CreateLtc1ChWave(string PathFileName,uint milliSecStart,uint milliSecLen,byte fps,bool showProgress,ref byte ltcRemoveSamples,ref string errStr)
 {
  try
  {
   ltcRemoveSamples=(byte)(milliSecStart-(((ulong)milliSecStart*fps/1000)*1000/fps));
   // The samples that Merge1ChWaves reads away for ltcRemoveSamples, with its own arithmetic; the
   // wave's sample skip then falls exactly on milliSecStart.
   long skip=0;
   if(ltcRemoveSamples>0){skip=((long)Math.Truncate(ltcRemoveSamples*bytesPerMillisec)+2)/2;}

   // Sample k lies (milliSecStart*44100+(k-skip)*1000)/(44100*1000) seconds after midnight, and so at
   // half bit ((milliSecStart*44100+(k-skip)*1000)*fps*160)/(44100*1000).
   long endFrame=((long)milliSecStart+milliSecLen+1)*fps/1000;
   long len=((endFrame+1)*(44100/fps))+skip-((long)milliSecStart*441/10);
   long lastHalfBit=-1;
   long bitsFrame=-1;
   bool[] bits=new bool[80];
   short level=16384;
   short[] buf=new short[blockSamples];

   System.IO.File.Delete(PathFileName);
   using(PyroMediaWaveStream.WaveStreamWriter waveWriter=new PyroMediaWaveStream.WaveStreamWriter(PathFileName,44100,1,16))
   {using(frmProgress progress=showProgress?new frmProgress():null)
    {
     if(progress!=null)
     {
      progress.Show();
      progress.SetCaption("generating timecode track....");
      progress.SetMin(0);
      progress.SetMax(100);
      progress.SetCur(0);
     }
     for(long k=0;k<len;k++)
     {
      long halfBit=Math.Max(0,((long)milliSecStart*44100+(k-skip)*1000)*fps*160/44100000);
      long bit=halfBit/2;
      if(bit/80!=bitsFrame)
      {bitsFrame=bit/80;
       SetLtcFrameBits(bits,bitsFrame,fps);
      }
      if((lastHalfBit>=0)&&(halfBit!=lastHalfBit)&&(((halfBit%2)==0)||bits[bit%80])){level=(short)-level;}
      lastHalfBit=halfBit;
      buf[k%blockSamples]=level;
      if(((k%blockSamples)==(blockSamples-1))||(k==len-1))
      {waveWriter.Write(buf,0,(int)(k%blockSamples)+1);
       if(progress!=null){progress.SetCur((int)(k*100/len));}
      }
     }
     if(progress!=null){progress.Hide();}
    }
    waveWriter.Dispose();
   }
   return true;
  }
  catch(Exception e)
  {System.IO.File.Delete(PathFileName);
   errStr=e.Message;
   return false;
  }
 }

 /// <summary>
 /// Fills the 80 bits of the frame that lies frameNumber frames after midnight: the BCD frame,
 /// second, minute and hour digits, least significant bit first, user bits and flags 0, and the
 /// sync word 0011111111111101 in bits 64-79.
 /// </summary>
 static void SetLtcFrameBits(bool[] bits,long frameNumber,byte fps)
 {
  long seconds=frameNumber/fps;
  int[] fields={(int)(frameNumber%fps),(int)(seconds%60),(int)(seconds/60%60),(int)(seconds/3600%24)};
  int[] tensWidth={2,3,3,2};//frame, second, minute and hour tens digits

  Array.Clear(bits,0,80);
  for(int f=0;f<4;f++)
  {
   for(int b=0;b<4;b++){bits[(f*16)+b]=((fields[f]%10)>>b&1)==1;}
   for(int b=0;b<tensWidth[f];b++){bits[(f*16)+8+b]=((fields[f]/10)>>b&1)==1;}
  }
  for(int b=66;b<78;b++){bits[b]=true;}
  bits[79]=true;
 }
}
}
