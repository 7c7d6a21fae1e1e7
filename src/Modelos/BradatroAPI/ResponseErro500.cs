/*
 * Holds an error response's type, title, status code, detail, instance and trace id.
 */
using System;

namespace DalriFen.Modelos.BradatroAPI;

public class ResponseErro500
{
    public string? Type { get; set; }
    public string? Title { get; set; }
    public int Status { get; set; }
    public string? Detail { get; set; }
    public string? Instance { get; set; }
    public string? TraceId { get; set; }
}
