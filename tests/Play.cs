using System;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// drives the host as a user would: its scene builders, its commands, the scripts as it joins them
static class Play
{
    public static void Run(string scene, params string[] commands)
    {
        Engine.errors.Clear();
        Host.Start(scene);
        foreach (var command in commands)
        {
            Host.Command(command);
        }
    }

    // SampleScene with no user models, ready after a few frames
    public static void Sample(params string[] commands)
    {
        inputI.urls = "";
        Run("Scenes/SampleScene", commands.Prepend("wait 3").ToArray());
    }

    public static HttpListener Server() => global::Server.Start(Path.Combine(AppContext.BaseDirectory, "data"));

    public static GameObject Find(string path) => Host.Find(path);

    public static T Get<T>(string path) => Host.Find(path).GetComponent<T>();

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) => Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

    public static string Log(Action action)
    {
        var before = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(before);
        }
        return log.ToString();
    }
}
