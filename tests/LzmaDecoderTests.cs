using System;
using System.IO;
using SevenZip;
using Xunit;

public class LzmaDecoderTests
{
	static readonly string Dir = Path.Combine(AppContext.BaseDirectory, "data", "lzma");

	// .lzma file (xz --format=lzma): 5 property bytes, 8-byte size (-1 = ends with a marker), stream.
	static byte[] Decode(byte[] file)
	{
		var decoder = new SevenZip.Compression.LZMA.Decoder();
		decoder.SetDecoderProperties(file[..5]);
		var output = new MemoryStream();
		decoder.Code(new MemoryStream(file, 13, file.Length - 13), output, file.Length - 13, BitConverter.ToInt64(file, 5), null);
		return output.ToArray();
	}

	[Fact]
	public void DecodesStreamFromXz()
	{
		Assert.Equal(File.ReadAllBytes(Path.Combine(Dir, "sample.txt")), Decode(File.ReadAllBytes(Path.Combine(Dir, "sample.txt.lzma"))));
	}

	[Fact]
	public void TruncatedOrCorruptStreamThrowsDataError()
	{
		byte[] file = File.ReadAllBytes(Path.Combine(Dir, "sample.txt.lzma"));
		Assert.Throws<DataErrorException>(() => Decode(file[..^8]));
		file[60] ^= 0x55;
		Assert.Throws<DataErrorException>(() => Decode(file));
	}
}
