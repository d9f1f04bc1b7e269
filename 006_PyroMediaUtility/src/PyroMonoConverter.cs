using System;

namespace PyroMonoConverter
{
/// <summary>
/// The advanced stereo to mono conversion: an equal power mix ((L+R)/sqrt(2), 3 dB louder than the
/// plain average), scaled down as a whole when its peak would clip. It reads the input twice: once
/// for the peak, once for the mix.
/// </summary>
public class monoConverter: IDisposable
{
 const int blockSamples=1024;

 /// <summary>
 /// Writes monoWav from a 16-bit 44.1 kHz stereo stereoWav; false on any other input or error.
 /// </summary>
 public bool Convert(string stereoWav,string monoWav)
 {
  try
  {
   double gain=1/Math.Sqrt(2);
   double peak=0;
   short[] bufIn=new short[blockSamples*2];
   short[] bufOut=new short[blockSamples];
   int n;

   using(PyroMediaWaveStream.WaveStreamReader waveReader=new PyroMediaWaveStream.WaveStreamReader(stereoWav))
   {
    if((waveReader.Channels!=2)||(waveReader.BitsPerSample!=16)||(waveReader.SamplingFrequency!=44100)){return false;}
    while((n=waveReader.Read(bufIn,0,bufIn.Length))>0)
    {
     for(int i=0;i+1<n;i+=2){peak=Math.Max(peak,Math.Abs(bufIn[i]+bufIn[i+1]));}
    }
   }
   if(peak*gain>32767){gain=32767/peak;}

   using(PyroMediaWaveStream.WaveStreamReader waveReader=new PyroMediaWaveStream.WaveStreamReader(stereoWav))
   {
    using(PyroMediaWaveStream.WaveStreamWriter waveWriter=new PyroMediaWaveStream.WaveStreamWriter(monoWav,44100,1,16))
    {
     while((n=waveReader.Read(bufIn,0,bufIn.Length))>0)
     {
      for(int i=0;i+1<n;i+=2){bufOut[i/2]=(short)Math.Round((bufIn[i]+bufIn[i+1])*gain);}
      waveWriter.Write(bufOut,0,n/2);
     }
    }
   }
   return true;
  }
  catch(Exception)
  {
   System.IO.File.Delete(monoWav);
   return false;
  }
 }

 public void Dispose()
 {
 }
}
}
