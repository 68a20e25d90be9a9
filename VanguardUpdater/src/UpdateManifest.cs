/*
 * Data shapes for an update manifest: a list of source-to-destination file pairs, plus whether to
 * restart and a restart path.
 */
using System.Collections.Generic;

public class UpdateManifest
{
    public List<UpdateFile> Files { get; set; } = new();
    public bool Restart { get; set; }
    public string RestartPath { get; set; }
}

public class UpdateFile
{
    public string Source { get; set; } = "";
    public string Destination { get; set; } = "";
}
