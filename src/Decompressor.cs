using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;

/// <summary>
/// Unpacks a patch archive (.Rentevex) into the patch folder. The archive is a zip file whose
/// entries are LZMA compressed (zip method 14: 2 bytes version, 2 bytes property size, the 5 LZMA
/// property bytes, then the LZMA stream) or stored; every entry is written under its own file
/// name, e.g. "SCENE01.unity3d". Decoding runs on a worker thread while the coroutine waits a frame
/// at a time, so the decoder may hold while awaiters are registered without stopping the game.
/// </summary>
public class Decompressor : MonoBehaviour
{
	const uint ZIP_END_OF_CENTRAL_DIRECTORY = 0x06054b50;
	const uint ZIP_CENTRAL_DIRECTORY_ENTRY = 0x02014b50;
	const int ZIP_METHOD_STORED = 0;
	const int ZIP_METHOD_LZMA = 14;

	public IEnumerator DecompressFileZip(string srcPath, string destDir)
	{
		if (File.Exists(srcPath) == false)
		{
			Debug.LogError("Decompressor : not found " + srcPath);
			yield break;
		}

		yield return StartCoroutine(DecompressStreamZip(File.ReadAllBytes(srcPath), destDir));
	}

	public IEnumerator DecompressStreamZip(byte[] data, string destDir)
	{
		bool bDone = false;
		string strError = null;

		Thread thread = new Thread(() =>
		{
			try
			{
				ExtractAll(data, destDir);
			}
			catch (Exception e)
			{
				strError = e.Message;
			}
			bDone = true;
		});
		thread.IsBackground = true;
		thread.Start();

		while (bDone == false)
		{
			yield return null;
		}

		// A failed entry leaves its file missing or short; the caller's size check catches it.
		if (strError != null)
			Debug.LogError("Decompressor : " + strError);
	}

	static void ExtractAll(byte[] data, string destDir)
	{
		int end = data.Length - 22;
		while (end >= 0 && ReadUInt32(data, end) != ZIP_END_OF_CENTRAL_DIRECTORY)
			--end;

		if (end < 0)
			throw new InvalidDataException("not a zip archive");

		int count = ReadUInt16(data, end + 10);
		int pos = (int)ReadUInt32(data, end + 16);

		for (int i = 0; i < count; ++i)
		{
			if (ReadUInt32(data, pos) != ZIP_CENTRAL_DIRECTORY_ENTRY)
				throw new InvalidDataException("broken zip directory");

			int method = ReadUInt16(data, pos + 10);
			long compressSize = ReadUInt32(data, pos + 20);
			long size = ReadUInt32(data, pos + 24);
			int nameLength = ReadUInt16(data, pos + 28);
			int local = (int)ReadUInt32(data, pos + 42);
			string name = Encoding.UTF8.GetString(data, pos + 46, nameLength);
			pos += 46 + nameLength + ReadUInt16(data, pos + 30) + ReadUInt16(data, pos + 32);

			if (name.EndsWith("/"))
				continue;

			int dataStart = local + 30 + ReadUInt16(data, local + 26) + ReadUInt16(data, local + 28);

			using (MemoryStream input = new MemoryStream(data, dataStart, (int)compressSize, false))
			using (FileStream output = new FileStream(Path.Combine(destDir, Path.GetFileName(name)), FileMode.Create))
			{
				if (method == ZIP_METHOD_LZMA)
				{
					DecodeLzma(input, output, compressSize, size);
				}
				else if (method == ZIP_METHOD_STORED)
				{
					input.CopyTo(output);
				}
				else
				{
					throw new InvalidDataException("unsupported compression " + method + " : " + name);
				}
			}
		}
	}

	static void DecodeLzma(Stream input, Stream output, long compressSize, long size)
	{
		byte[] header = new byte[4];
		input.ReadExactly(header, 0, header.Length);

		byte[] properties = new byte[header[2] | (header[3] << 8)];
		input.ReadExactly(properties, 0, properties.Length);

		SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();
		decoder.SetDecoderProperties(properties);
		decoder.Code(input, output, compressSize - header.Length - properties.Length, size, null);
	}

	static int ReadUInt16(byte[] data, int pos)
	{
		return data[pos] | (data[pos + 1] << 8);
	}

	static uint ReadUInt32(byte[] data, int pos)
	{
		return (uint)(data[pos] | (data[pos + 1] << 8) | (data[pos + 2] << 16) | (data[pos + 3] << 24));
	}
}
